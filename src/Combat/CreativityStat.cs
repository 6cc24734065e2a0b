/*
 * Defines the stat entry tying Stat.Creativity to the internal name CreativityStat and the display
 * text Creativity.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CreativityStat : StatData
    {
        public override string GetName()
        {
            return "CreativityStat";
        }

        public override string GetDisplayName()
        {
            return "Creativity";
        }

        public CreativityStat()
        {
            stat = Stat.Creativity;
        }
    }
}
