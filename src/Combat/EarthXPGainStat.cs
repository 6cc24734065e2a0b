/*
 * An XP gain stat tied to the Earth school. The constructor hides it from the core tab, and the
 * overrides give the internal and display names.
 */
using Archmage;

namespace Archmage.Combat
{
    public class EarthXPGainStat : XPGainStat
    {
        public override string GetName()
        {
            return "EarthXPGainStat";
        }

        public override string GetDisplayName()
        {
            return "Earth XP Gain";
        }

        public EarthXPGainStat()
        {
            showInCoreTab = false;

            associatedSchool = School.Earth;
        }
    }
}
