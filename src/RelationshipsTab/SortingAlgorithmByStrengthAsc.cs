using System.Collections.Generic;
using System.Linq;

namespace Archmage.RelationshipsTab
{
    public class SortingAlgorithmByStrengthAsc : SortingAlgorithm
    {
        public SortingAlgorithmByStrengthAsc()
        {
            name = "Sort By Strength Ascending";
            icon = "Textures/icons/FlatIcons/frownIconWhite";
            tooltip = "Sort by Relationship Negative";
        }

        public override IEnumerable<RelationshipInfoContainer> Apply(IEnumerable<RelationshipInfoContainer> relationshipInfo)
        {
            // relationship must be non-null for every entry, or this throws; entries are built
            // from cachedRelationship, which can be null.
            return relationshipInfo.OrderBy(relationshipInfoPoint => relationshipInfoPoint.relationship.strength);
        }
    }
}
