/*
 * Declares the alcohol resistance stat as a ResistanceStat bound to Stat.ResistanceAlcohol.
 */
namespace Archmage.Combat
{
    public class ResistanceAlcoholStat : ResistanceStat
    {
        public override string GetName() => nameof(ResistanceAlcoholStat);
        public override string GetDisplayName() => "Alcohol Resistance";

        public ResistanceAlcoholStat()
        {
            stat = Stat.ResistanceAlcohol;
        }
    }
}
