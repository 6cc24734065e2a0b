/*
 * Declares the heat resistance stat as a ResistanceStat bound to Stat.ResistanceHeat.
 */
namespace Archmage.Combat
{
    public class ResistanceHeatStat : ResistanceStat
    {
        public override string GetName() => nameof(ResistanceHeatStat);
        public override string GetDisplayName() => "Heat Resistance";

        public ResistanceHeatStat()
        {
            stat = Stat.ResistanceHeat;
        }
    }
}
