/*
 * Stat data for the DetectTrap stat: the constructor sets the stat, and the overrides return the
 * internal name and display name.
 */
using Archmage;

namespace Archmage.Combat
{
    public class DetectTrapStat : StatData
    {
        public override string GetName()
        {
            return "DetectTrapStat";
        }

        public override string GetDisplayName()
        {
            return "Trap Detection";
        }

        public DetectTrapStat()
        {
            stat = Stat.DetectTrap;
        }
    }
}
