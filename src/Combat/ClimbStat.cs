/*
 * Defines the stat entry tying Stat.Climb to the internal name ClimbStat and the display text
 * Climbing.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class ClimbStat : StatData
    {
        public override string GetName()
        {
            return "ClimbStat";
        }

        public override string GetDisplayName()
        {
            return "Climbing";
        }

        public ClimbStat()
        {
            stat = Stat.Climb;
        }
    }
}
