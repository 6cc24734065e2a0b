/*
 * Stat data for the Earth stat. The constructor sets the stat and hides it from the core tab, and
 * the overrides supply the internal and display names.
 */
using Archmage;

namespace Archmage.Combat
{
    public class EarthStat : StatData
    {
        public override string GetName()
        {
            return "EarthStat";
        }

        public override string GetDisplayName()
        {
            return "Earth";
        }

        public EarthStat()
        {
            stat = Stat.Earth;
            showInCoreTab = false;
        }
    }
}
