/*
 * Defines the stat entry tying Stat.CritChance to the internal name CritChanceStat and the display
 * text Critical Chance.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CritChanceStat : StatData
    {
        public override string GetName()
        {
            return "CritChanceStat";
        }

        public override string GetDisplayName()
        {
            return "Critical Chance";
        }

        public CritChanceStat()
        {
            stat = Stat.CritChance;
        }
    }
}
