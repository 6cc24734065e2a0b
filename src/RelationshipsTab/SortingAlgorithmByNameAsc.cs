/*
 * Orders entries by last name, then by first name for equal last names, both ascending. LINQ
 * ordering is stable, so entries with identical full names keep their input order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Archmage.RelationshipsTab
{
    public class SortingAlgorithmByNameAsc : SortingAlgorithm
    {
        public SortingAlgorithmByNameAsc()
        {
            name = "Sort By Name Ascending";
            icon = "Textures/icons/FlatIcons/sortIconWhite";
            tooltip = "Sort by Alphabetical";
        }

        public override IEnumerable<RelationshipInfoContainer> Apply(IEnumerable<RelationshipInfoContainer> relationshipInfo)
        {
            return relationshipInfo.OrderBy(relationshipInfoPoint => relationshipInfoPoint.character.LastName).ThenBy(relationshipInfoPoint => relationshipInfoPoint.character.FirstName);
        }
    }
}
