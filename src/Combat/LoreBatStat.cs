/*
 * Defines the Lore Bat stat, bound to Stat.LoreBat in the constructor, with its internal name and
 * display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreBatStat : StatData
    {
        public override string GetName()
        {
            return "LoreBatStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Bat";
        }

        public LoreBatStat()
        {
            stat = Stat.LoreBat;
        }
    }
}
