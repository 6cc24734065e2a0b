using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// XP gain stat tied to the Storm school and kept off the core tab.
    /// </summary>
    public class StormXPGainStat : XPGainStat
    {
        public override string GetName()
        {
            return "StormXPGainStat";
        }

        public override string GetDisplayName()
        {
            return "Storm XP Gain";
        }

        public StormXPGainStat()
        {
            showInCoreTab = false;
            associatedSchool = School.Storm;
        }
    }
}
