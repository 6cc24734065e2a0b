/*
 * Defines the Lore Crocodon stat, bound to Stat.LoreCrocodon in the constructor, with its internal
 * name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreCrocodonStat : StatData
    {
        public override string GetName()
        {
            return "LoreCrocodonStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Crocodon";
        }

        public LoreCrocodonStat()
        {
            stat = Stat.LoreCrocodon;
        }
    }
}
