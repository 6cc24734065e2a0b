/*
 * Declares the bleed resistance stat as a ResistanceStat bound to Stat.ResistanceBleed.
 */
namespace Archmage.Combat
{
    public class ResistanceBleedStat : ResistanceStat
    {
        public override string GetName() => nameof(ResistanceBleedStat);
        public override string GetDisplayName() => "Bleed Resistance";

        public ResistanceBleedStat()
        {
            stat = Stat.ResistanceBleed;
        }
    }
}
