/*
 * Hex pathfinding rule that refuses water tiles and non-hex nodes. Only the candidate node is
 * inspected; the current node is ignored.
 */
using Defiance;

namespace Archmage
{
    public class AStarRulesHexPathingIgnoreWaterTiles : AStarRules
    {
        public override bool IsValid(object node, object currentNode)
        {
            AStarNodeHexLocation locationNode = node as AStarNodeHexLocation;

            if (locationNode == null)
                return false;

            if (locationNode.location.IsWaterTile)
                return false;

            return true;
        }
    }
}
