/*
 * Defines the Lore Bandit stat, bound to Stat.LoreBandit in the constructor, with its internal
 * name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreBanditStat : StatData
    {
        public override string GetName()
        {
            return "LoreBanditStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Bandit";
        }

        public LoreBanditStat()
        {
            stat = Stat.LoreBandit;
        }
    }
}
