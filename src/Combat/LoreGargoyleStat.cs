/*
 * Defines the Lore Gargoyle stat, bound to Stat.LoreGargoyle in the constructor, with its internal
 * name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreGargoyleStat : StatData
    {
        public override string GetName()
        {
            return "LoreGargoyleStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Gargoyle";
        }

        public LoreGargoyleStat()
        {
            stat = Stat.LoreGargoyle;
        }
    }
}
