/*
 * Defines the Maximum Protection stat: the constructor binds it to Stat.MaximumProtection and
 * explicitly sets it to show in the core tab.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class MaximumProtectionStat : StatData
    {
        public override string GetName()
        {
            return "MaximumProtectionStat";
        }

        public override string GetDisplayName()
        {
            return "Maximum Protection";
        }

        public MaximumProtectionStat()
        {
            stat = Stat.MaximumProtection;
            showInCoreTab = true;
        }
    }
}
