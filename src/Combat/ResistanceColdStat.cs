/*
 * Declares the cold resistance stat as a ResistanceStat bound to Stat.ResistanceCold.
 */
namespace Archmage.Combat
{
    public class ResistanceColdStat : ResistanceStat
    {
        public override string GetName() => nameof(ResistanceColdStat);
        public override string GetDisplayName() => "Cold Resistance";

        public ResistanceColdStat()
        {
            stat = Stat.ResistanceCold;
        }
    }
}
