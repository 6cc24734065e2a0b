/*
 * Defines the Lore Hawk stat, bound to Stat.LoreHawk in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreHawkStat : StatData
    {
        public override string GetName()
        {
            return "LoreHawkStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Hawk";
        }

        public LoreHawkStat()
        {
            stat = Stat.LoreHawk;
        }
    }
}
