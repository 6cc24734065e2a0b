/*
 * Base for sort orders: a name, an icon sprite path and tooltip text, plus Apply, which returns
 * the entries reordered.
 */
using System.Collections.Generic;

namespace Archmage.RelationshipsTab
{
    public abstract class SortingAlgorithm
    {
        public string name;
        public string icon;
        public string tooltip;

        public abstract IEnumerable<RelationshipInfoContainer> Apply(IEnumerable<RelationshipInfoContainer> relationshipInfo);
    }
}
