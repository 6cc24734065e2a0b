/*
 * Stat data bound to Stat.WellbeingGains by its constructor, named "WellbeingGainsStat" internally
 * and shown as "Wellbeing".
 */
namespace Archmage.Combat
{
    public class WellbeingGainsStat : StatData
    {
        public override string GetName()
        {
            return "WellbeingGainsStat";
        }

        public override string GetDisplayName()
        {
            return "Wellbeing";
        }

        public WellbeingGainsStat()
        {
            stat = Stat.WellbeingGains;
        }
    }
}
