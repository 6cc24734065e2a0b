using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// Binds the Storm stat and keeps it off the core tab.
    /// </summary>
    public class StormStat : StatData
    {
        public override string GetName()
        {
            return "StormStat";
        }

        public override string GetDisplayName()
        {
            return "Storm";
        }

        public StormStat()
        {
            stat = Stat.Storm;
            showInCoreTab = false;
        }
    }
}
