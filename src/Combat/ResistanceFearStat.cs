/*
 * Declares the fear resistance stat as a ResistanceStat bound to Stat.ResistanceFear.
 */
namespace Archmage.Combat
{
    public class ResistanceFearStat : ResistanceStat
    {
        public override string GetName() => nameof(ResistanceFearStat);
        public override string GetDisplayName() => "Fear Resistance";

        public ResistanceFearStat()
        {
            stat = Stat.ResistanceFear;
        }
    }
}
