/*
 * Defines the stat entry tying Stat.BloodAlcohol to the internal name BloodAlcoholStat and the
 * display text Blood Alcohol.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class BloodAlcoholStat : StatData
    {
        public override string GetName()
        {
            return "BloodAlcoholStat";
        }

        public override string GetDisplayName()
        {
            return "Blood Alcohol";
        }
        
        public BloodAlcoholStat()
        {
            stat = Stat.BloodAlcohol;
        }
    }
}
