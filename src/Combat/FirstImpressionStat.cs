/*
 * Defines the First Impression stat: the constructor binds it to Stat.FirstImpression, and the
 * overrides give its internal and display names.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class FirstImpressionStat : StatData
    {
        public override string GetName()
        {
            return "FirstImpressionStat";
        }

        public override string GetDisplayName()
        {
            return "First Impression";
        }

        public FirstImpressionStat()
        {
            stat = Stat.FirstImpression;
        }
    }
}
