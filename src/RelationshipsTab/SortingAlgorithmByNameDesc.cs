/*
 * Reverses both keys of the ascending sort: last name descending, then first name descending. For
 * example, Smith Anna, Smith Zoe, Adams Ben come out as Smith Zoe, Smith Anna, Adams Ben.
 */
using System.Collections.Generic;
using System.Linq;

namespace Archmage.RelationshipsTab
{
    public class SortingAlgorithmByNameDesc : SortingAlgorithm
    {
        public SortingAlgorithmByNameDesc()
        {
            name = "Sort By Name Descending";
            icon = "Textures/icons/FlatIcons/sortReverseIconWhite";
            tooltip = "Sort by Reverse Alphabetical";
        }

        public override IEnumerable<RelationshipInfoContainer> Apply(IEnumerable<RelationshipInfoContainer> relationshipInfo)
        {
            return relationshipInfo.OrderByDescending(relationshipInfoPoint => relationshipInfoPoint.character.LastName).ThenByDescending(relationshipInfoPoint => relationshipInfoPoint.character.FirstName);
        }
    }
}
