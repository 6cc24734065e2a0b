using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// Stat data for Survival, shown in the default tab.
    /// </summary>
    public class SurvivalStat : StatData
    {
        public override string GetName() => "SurvivalStat";
        public override string GetDisplayName() => "Survival";

        public SurvivalStat()
        {
            stat = Stat.Survival;
        }
    }
}
