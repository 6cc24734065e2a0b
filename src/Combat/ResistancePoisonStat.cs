/*
 * Declares the poison resistance stat as a ResistanceStat bound to Stat.ResistancePoison.
 */
namespace Archmage.Combat
{
    public class ResistancePoisonStat : ResistanceStat
    {
        public override string GetName() => nameof(ResistancePoisonStat);
        public override string GetDisplayName() => "Poison Resistance";

        public ResistancePoisonStat()
        {
            stat = Stat.ResistancePoison;
        }
    }
}
