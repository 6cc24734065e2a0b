/*
 * Walks the north, west and east walls of a room one unit at a time and asks the room to place a
 * "baseboard" trim piece at each step. Before each piece it samples the nearby floorspace cell for
 * a Door, a feature with blocksBaseboards, or a feature whose parent is a Door. If that blocker
 * overlaps the piece, a scaled piece covers only the uncovered part, and if it covers the whole
 * piece nothing is placed. Overlap is judged by comparing left and right bounds along the wall.
 */
using System;
using Defiance;

namespace Archmage
{
    public class BaseboardPlacer
    {
        float width;
        float length;
        float height;
        Floorspace floorspace;
        DungeonRoomModel room;

        public BaseboardPlacer(DungeonRoomModel room)
        {
            this.width = room.width;
            this.length = room.length;
            this.height = room.height;
            this.floorspace = room.floorspace;
            this.room = room;
        }

        public void PlaceBaseboards(Random random, float wallOffset)
        {
            var extraLength = DunGen.extraLength;
            // The north wall steps along x, while the west and east walls step along z and run an
            // extra DunGen.extraLength units; the east wall subtracts wallOffset where the west
            // wall adds it.
            for (var i = 0; i <= width; i++) TryToPlaceTrimworkAt(random, i + wallOffset, 0, 0, WallFacing.North, wallOffset);
            for (var i = 0; i <= length + extraLength; i++) TryToPlaceTrimworkAt(random, 0, 0, i + wallOffset, WallFacing.West, wallOffset);
            for (var i = 0; i <= length + extraLength; i++) TryToPlaceTrimworkAt(random, width, 0, i - wallOffset, WallFacing.East, wallOffset);
        }

        void TryToPlaceTrimworkAt(Random random, float x, float y, float z, WallFacing facing, float wallOffset)
        {
            // A piece with no overlapping blocker is placed at its default scale.
            if (CanPlaceTrimworkAt(x, y, z, facing)) room.PlaceTrimwork(random, "baseboard", x, y, z, facing);
            else ScaleAndPlace(random, x,y,z,facing);
        }
        void ScaleAndPlace(Random random, float x, float y, float z, WallFacing facing)
        {
            var door = LookForNearbyDoor(x, y, z, facing);
            CalculateDoorExtents(door, out float doorLeft, out float doorRight);
            CalculateBaseboardExtents(x, z, facing, out float baseboardLeft, out float baseboardRight);

            // The blocker spans the whole piece, so nothing is placed.
            if ((doorLeft <= baseboardLeft) && (baseboardRight <= doorRight)) return;

            var closestBound = 0.0f;
            var furthestBound = 0.0f;
            // Only one side is kept. Example: piece [3.5, 4.5] and door [4.1, 5.9] keep [3.5,
            // 4.1], giving scale 0.6 and centre 3.8, which is placed at 2.8.
            if (baseboardLeft < doorLeft)
            {
                closestBound = baseboardLeft;
                furthestBound = doorLeft;
            }
            else
            {
                closestBound = doorRight;
                furthestBound = baseboardRight;
            }

            var fullWidth = baseboardRight - baseboardLeft;
            var scale = (furthestBound - closestBound) / fullWidth;
            var position = (closestBound + furthestBound) / 2;
            // The subtraction of 1 undoes the +1 added in CalculateBaseboardExtents.
            if (facing == WallFacing.North) room.PlaceTrimwork(random, "baseboard", position - 1, y, z, facing, scale);
            if (facing == WallFacing.West) room.PlaceTrimwork(random, "baseboard", x, y, position - 1, facing, scale);
            if (facing == WallFacing.East) room.PlaceTrimwork(random, "baseboard", (int)width, y, position - 1, facing, scale);
        }
        RoomFeatureDungeon LookForNearbyDoor(float x, float y, float z, WallFacing facing)
        {
            // The cell sampled is (x + 0.5, y, z + 1) truncated to ints; for west-facing walls x +
            // 1 is used instead.
            var roomFeature = floorspace.GetRoomFeature((int)(x + 0.5f), (int)(y), (int)(z + 1));
            if (facing == WallFacing.West) roomFeature = floorspace.GetRoomFeature((int)(x + 1), (int)(y), (int)(z + 1));
            if (roomFeature is Door) return roomFeature as Door;
            if (roomFeature != null && roomFeature.blocksBaseboards) return roomFeature;
            if (roomFeature != null && roomFeature.parent is Door) return roomFeature.parent;
            return null;
        }
        void CalculateDoorExtents(RoomFeatureDungeon door, out float doorLeft, out float doorRight)
        {
            if (door is Door)
            {
                // A door's centre along the wall is its z, or x + 0.5 when it faces north, and its
                // half-width is 90% of Extents.z: z 4 with Extents.z 1 gives [3.1, 4.9].
                var doorInside = door.z;
                if (door.facing == WallFacing.North) doorInside = door.x + 0.5f;
                doorRight = doorInside + door.Extents.z * 0.9f;
                doorLeft = doorInside - door.Extents.z * 0.9f;
            }
            else
            {
                // Other blockers always use x ± Extents.x, whatever the wall's facing.
                doorRight = door.x + door.Extents.x;
                doorLeft = door.x - door.Extents.x;
            }
        }
        void CalculateBaseboardExtents(float x, float z, WallFacing facing, out float left, out float right)
        {
            // Each piece is one unit wide and centred one unit past the given coordinate, so x 3
            // on the north wall spans [3.5, 4.5].
            var axis = z + 1;
            if (facing == WallFacing.North) axis = x + 1;
            var halfWidth = 0.5f;
            right = axis + halfWidth;
            left = axis - halfWidth;
        }
        bool CanPlaceTrimworkAt(float x, float y, float z, WallFacing facing)
        {
            var door = LookForNearbyDoor(x, y, z, facing);
            if (door == null) return true;
            // A door on a different wall never blocks, but any other blocker still goes through
            // the overlap test.
            if (door is Door && door.facing != facing) return true;

            CalculateDoorExtents(door, out float left, out float right);
            CalculateBaseboardExtents(x, z, facing, out float baseboardLeft, out float baseboardRight);
            // Edges that touch exactly count as overlapping, so only a real gap lets the full
            // piece through.
            if(baseboardLeft > right || baseboardRight < left) return true;

            return false;
        }
    }
}
