/*
 * XP-gain stat tied to the Arcane school and hidden from the core tab. Unlike the plain stats, it
 * sets no stat field.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class ArcaneXPGainStat : XPGainStat
    {
        public override string GetName() => "ArcaneXPGainStat";
        public override string GetDisplayName() => "Arcane XP Gain";

        public ArcaneXPGainStat()
        {
            this.showInCoreTab = false;
            this.associatedSchool = School.Arcane;
        }
    }
}
