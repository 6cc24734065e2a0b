using System.Collections.Generic;
using System.Linq;

namespace Archmage.RelationshipsTab
{
    public class SortingAlgorithmByStrengthDesc : SortingAlgorithm
    {
        public SortingAlgorithmByStrengthDesc()
        {
            name = "Sort By Strength Descending";
            icon = "Textures/icons/FlatIcons/happyIconWhite";
            tooltip = "Sort by Relationship Positive";
        }

        public override IEnumerable<RelationshipInfoContainer> Apply(IEnumerable<RelationshipInfoContainer> relationshipInfo)
        {
            // Strongest relationship first; relationship must be non-null for every entry.
            return relationshipInfo.OrderByDescending(relationshipInfoPoint => relationshipInfoPoint.relationship.strength);
        }
    }
}
