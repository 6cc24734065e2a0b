using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// Stat data for Stealth, shown in the default tab.
    /// </summary>
    public class StealthStat : StatData
    {
        public override string GetName() => "StealthStat";
        public override string GetDisplayName() => "Stealth";

        public StealthStat()
        {
            stat = Stat.Stealth;
        }
    }
}
