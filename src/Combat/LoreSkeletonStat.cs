/*
 * Defines the Lore Skeleton stat, bound to Stat.LoreSkeleton in the constructor, with its internal
 * name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreSkeletonStat : StatData
    {
        public override string GetName()
        {
            return "LoreSkeletonStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Skeleton";
        }

        public LoreSkeletonStat()
        {
            stat = Stat.LoreSkeleton;
        }
    }
}
