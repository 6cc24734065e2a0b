/*
 * Orders entries from the strongest relationship to the weakest, so strengths 2, 8, 5 come out as
 * 8, 5, 2. Ties keep their input order because OrderByDescending is stable.
 */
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
            // Strongest relationship first; an entry with no relationship sorts as strength 0.
            return relationshipInfo.OrderByDescending(relationshipInfoPoint => relationshipInfoPoint.relationship?.strength ?? 0);
        }
    }
}
