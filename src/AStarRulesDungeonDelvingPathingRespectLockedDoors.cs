/*
 * Pathfinding rule over dungeon-delving room nodes that blocks a step from one room into another
 * when a locked or stuck door joins them.
 */
using Defiance;
using System.Linq;

namespace Archmage
{
    public class AStarRulesDungeonDelvingPathingRespectLockedDoors : AStarRules
    {
        public override bool IsValid(object node, object currentNode)
        {
            AStarNodeRoom currentRoomNode = currentNode as AStarNodeRoom;
            AStarNodeRoom candidateRoomNode = node as AStarNodeRoom;

            if (currentRoomNode == null || candidateRoomNode == null)
                return false;

            RoomDD currentRoom = currentRoomNode.room;
            RoomDD candidateRoom = candidateRoomNode.room;

            // Both ends of each blocked door are checked, so the door blocks the move whichever
            // room created it. Rooms with no blocked door between them are accepted.
            return !currentRoom.GetDoors().Where(x => x.locked || x.stuck).Where(x => x.room1 == candidateRoom || x.room2 == candidateRoom).Any();
        }
    }
}
