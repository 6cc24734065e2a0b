/*
 * Defines the Lore Goblin stat, bound to Stat.LoreGoblin in the constructor, with its internal
 * name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreGoblinStat : StatData
    {
        public override string GetName()
        {
            return "LoreGoblinStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Goblin";
        }

        public LoreGoblinStat()
        {
            stat = Stat.LoreGoblin;
        }
    }
}
