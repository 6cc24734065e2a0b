/*
 * Defines the Perform stat, bound to Stat.Perform in the constructor, with its internal name and
 * display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class PerformStat : StatData
    {
        public override string GetName()
        {
            return "PerformStat";
        }

        public override string GetDisplayName()
        {
            return "Perform";
        }

        public PerformStat()
        {
            stat = Stat.Perform;
        }
    }
}
