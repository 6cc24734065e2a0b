/*
 * An XP-gain stat tied to the Fire school: the constructor sets that school and hides it from the
 * core tab, and the overrides name it.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class FireXPGainStat : XPGainStat
    {
        public override string GetName()
        {
            return "FireXPGainStat";
        }

        public override string GetDisplayName()
        {
            return "Fire XP Gain";
        }

        public FireXPGainStat()
        {
            showInCoreTab = false;
            associatedSchool = School.Fire;
        }
    }
}
