/*
 * Defines the Luck stat, bound to Stat.Luck in the constructor, with its internal name and display
 * name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LuckStat : StatData
    {
        public override string GetName()
        {
            return "LuckStat";
        }

        public override string GetDisplayName()
        {
            return "Luck";
        }

        public LuckStat()
        {
            stat = Stat.Luck;
        }
    }
}
