/*
 * Defines the Lore Slime stat, bound to Stat.LoreSlime in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreSlimeStat : StatData
    {
        public override string GetName()
        {
            return "LoreSlimeStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Slime";
        }

        public LoreSlimeStat()
        {
            stat = Stat.LoreSlime;
        }
    }
}
