/*
 * Defines the Lore Wolf stat, bound to Stat.LoreWolf in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreWolfStat : StatData
    {
        public override string GetName()
        {
            return "LoreWolfStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Wolf";
        }

        public LoreWolfStat()
        {
            stat = Stat.LoreWolf;
        }
    }
}
