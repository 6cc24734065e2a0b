using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// Stat data for Stress, shown in the default tab.
    /// </summary>
    public class StressStat : StatData
    {
        public override string GetName() => "StressStat";
        public override string GetDisplayName() => "Stress";

        public StressStat()
        {
            stat = Stat.Stress;
        }
    }
}
