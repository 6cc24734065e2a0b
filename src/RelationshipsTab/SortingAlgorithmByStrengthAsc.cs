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
            // Entries are built from cachedRelationship, which is null for someone with no
            // relationship back; such an entry sorts as strength 0.
            return relationshipInfo.OrderBy(relationshipInfoPoint => relationshipInfoPoint.relationship?.strength ?? 0);
        }
    }
}
