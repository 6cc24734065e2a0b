/*
 * An XP-gain stat for the Ice school: the constructor sets that school and hides it from the core
 * tab, and the overrides name it.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class IceXPGainStat : XPGainStat
    {
        public override string GetName()
        {
            return "IceXPGainStat";
        }

        public override string GetDisplayName()
        {
            return "Ice XP Gain";
        }

        public IceXPGainStat()
        {
            showInCoreTab = false;
            associatedSchool = School.Ice;
        }
    }
}
