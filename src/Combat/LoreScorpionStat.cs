/*
 * Defines the Lore Scorpion stat, bound to Stat.LoreScorpion in the constructor, with its internal
 * name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreScorpionStat : StatData
    {
        public override string GetName()
        {
            return "LoreScorpionStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Scorpion";
        }

        public LoreScorpionStat()
        {
            stat = Stat.LoreScorpion;
        }
    }
}
