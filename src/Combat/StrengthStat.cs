using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// Stat data for Strength, shown in the default tab.
    /// </summary>
    public class StrengthStat : StatData
    {
        public override string GetName() => "StrengthStat";
        public override string GetDisplayName() => "Strength";

        public StrengthStat()
        {
            stat = Stat.Strength;
        }
    }
}
