/*
 * Defines the Healing From Sleep stat: the constructor binds it to Stat.HealingFromSleep, and the
 * overrides give its internal and display names.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class HealingFromSleepStat : StatData
    {
        public override string GetName()
        {
            return "HealingFromSleepStat";
        }

        public override string GetDisplayName()
        {
            return "Healing From Sleep";
        }

        public HealingFromSleepStat()
        {
            stat = Stat.HealingFromSleep;
        }
    }
}
