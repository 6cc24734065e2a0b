/*
 * Defines the Lore Ettin stat, bound to Stat.LoreEttin in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreEttinStat : StatData
    {
        public override string GetName()
        {
            return "LoreEttinStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Ettin";
        }

        public LoreEttinStat()
        {
            stat = Stat.LoreEttin;
        }
    }
}
