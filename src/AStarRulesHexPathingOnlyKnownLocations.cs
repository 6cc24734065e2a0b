/*
 * Hex pathfinding rule that accepts a step only onto a location whose IsKnown reports true;
 * non-hex nodes are refused.
 */
using Defiance;

namespace Archmage
{
    public class AStarRulesHexPathingOnlyKnownLocations : AStarRules
    {
        public override bool IsValid(object node, object currentNode)
        {
            AStarNodeHexLocation locationNode = node as AStarNodeHexLocation;

            if (locationNode == null)
                return false;

            return locationNode.location.IsKnown();
        }
    }
}
