/*
 * Declares the relationship gains percent stat, tying its Stat value to a display name.
 */
namespace Archmage.Combat
{
    public class RelationshipGainsPercentStat : StatData
    {
        public override string GetName() => nameof(RelationshipGainsPercentStat);
        public override string GetDisplayName() => "Relationship Gains Percent";

        public RelationshipGainsPercentStat()
        {
            stat = Stat.RelationshipGainsPercent;
            // Keeps this stat out of the core tab.
            showInCoreTab = false;
        }
    }
}
