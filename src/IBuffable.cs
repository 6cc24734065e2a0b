/*
 * Contract for anything that holds buffs. It covers adding buffs, advancing them in round time,
 * expiring them, querying them by type, name or class, and removing them. The predicate overloads
 * limit expiry or removal to the buffs that match.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
    public interface IBuffable
    {
        bool AddBuff(Buff b, bool canAddZeroDurationBuffs = false);

        void AdvanceBuffsInRoundTime();

        /// <summary>
        /// Checks a buff before it is added and returns a message through output. The zero-duration
        /// flag mirrors the one on AddBuff.
        /// </summary>
        bool CanAddBuff(Buff b, bool canAddZeroDurationBuffs, out string output);

        int TryExpireBuffs(bool isGenuine = true);

        int TryExpireBuffs(Predicate<Buff> expirePred, bool isGenuine = true);

        List<Buff> GetUpdateAllActiveBuffs();

        List<Buff> GetActiveBuffs(BuffType type);

        Buff GetBuffByType(BuffType type);

        float GetBuffStrength<T>() where T : Buff;

        bool IsBuffActive(BuffType type);

        bool IsBuffActive(string name);

        bool IsBuffActive(Type source);

        void ProcessBuffs();

        void RemoveBuff(Buff b, bool isGenuine = true);

        void RemoveBuffByType(BuffType t);

        void RemoveAllBuffs(bool isGenuine = true);

        void RemoveAllBuffs(Predicate<Buff> removePred, bool isGenuine = true);
    }
}
