/*
 * Defines the Lore Spider stat, bound to Stat.LoreSpider in the constructor, with its internal
 * name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreSpiderStat : StatData
    {
        public override string GetName()
        {
            return "LoreSpiderStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Spider";
        }

        public LoreSpiderStat()
        {
            stat = Stat.LoreSpider;
        }
    }
}
