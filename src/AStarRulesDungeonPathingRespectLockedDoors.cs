/*
 * Pathfinding rule over room-card nodes that rejects a step when the candidate card is the
 * neighbour behind one of the current card's locked directions.
 */
using Defiance;

namespace Archmage
{
    public class AStarRulesDungeonPathingRespectLockedDoors : AStarRules
    {
        public override bool IsValid(object node, object currentNode)
        {
            AStarNodeRoomCard currentRoomNode = currentNode as AStarNodeRoomCard;
            AStarNodeRoomCard candidateRoomNode = node as AStarNodeRoomCard;

            if (currentRoomNode == null || candidateRoomNode == null)
                return false;

            Card currentRoom = currentRoomNode.room;
            Card candidateRoom = candidateRoomNode.room;

            // If either node is not a room-card node, the move was already refused above.
            var lockedDirections = currentRoom.GetLockedDirections();

            //while we are on this level, check if the nodes are locked off
            Dungeon dungeon = currentRoom.dungeon;
            foreach (var direction in lockedDirections)
            {
                // Each locked direction is resolved to its neighbour on the current card's own
                // dungeon level. The candidate is compared to that neighbour, so any card not
                // found this way is accepted.
                Card adjacentCard = dungeon.GetCardInDirection(currentRoom, direction, currentRoom.dungeonLevel);
                if (candidateRoom == adjacentCard)
                    return false;
            }

            return true;
        }
    }
}
