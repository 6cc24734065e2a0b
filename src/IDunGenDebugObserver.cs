/*
 * Receives progress and failure reports from dungeon generation. These cover creating and filling
 * rooms, placing doors, stairwells, columns and furniture, choosing wall spots, and prefabs or
 * library tags that could not be found. Every method returns void, so each call carries
 * information out only through its arguments.
 */
using System.Collections.Generic;

namespace Archmage
{
    public interface IDunGenDebugObserver
    {
        void CreatedRoom(DungeonRoomModel dungeonRoomModel, Card card);

        void DecoratingRoom();

        void FailedToFindDoorPrefab(float length, float height);

        void FailedToFindPlaceFor(Decorator decorator, int totalAttempts);

        void FailedToFindPrefabFor(Decorator decorator, DungeonRace race);

        void FailedToFindSpecifiedDoorPrefab(DoorSharedData doorSharedData);

        void FailedToFindTagInLibrary(string tag);

        /// <summary>
        /// Reports a wall spot that could not be used, with its grid indices, a reason text and the
        /// floorspace that was searched.
        /// </summary>
        void FailedToFindWallSpace(
            RoomFeatureDungeon rf,
            int indexx,
            int indexy,
            int indexz,
            string reason,
            Floorspace floorspace);

        void FailedToPlaceDoor(RoomFeatureDungeon rf, WallFacing facing, int attempts);

        /// <summary>
        /// allowWall tells whether wall positions were open to the feature when placement failed.
        /// </summary>
        void FailedToPlaceRoomFeature(
            RoomFeatureDungeon rf,
            string reason,
            Floorspace floorspace,
            bool allowWall);

        void FailedToPlaceStairwells(DungeonRoom roomType);

        /// <summary>
        /// Gives the height the hanging needed, compared with the room's whole-number height.
        /// </summary>
        void FailedToPlaceWallHangingBecauseItsTooBig(
            RoomFeatureDungeon rf,
            float heightRequired,
            int roomHeight);

        void FilledSlot(string region, FillableRoomFeatureDungeon parent, RoomFeatureDungeon rf);

        void FillingFurnitureAgainstWall(
            RoomFeatureDungeon rf,
            WallFacing facing,
            int attempts,
            float spaceBetween,
            bool pickRandomly);

        /// <summary>
        /// Lists the floorspace partitions found along one wall that were checked against
        /// spaceNeeded.
        /// </summary>
        void FoundAvailablePartitions(
            RoomFeatureDungeon rf,
            WallFacing facing,
            float spaceNeeded,
            List<Floorspace.PartitionBlock> partitions);

        void FoundPlaceFor(RoomFeatureDungeon choice, DV3 spot, int attempts);

        void PlacedColumns();

        /// <summary>
        /// mustDoorBeCentered maps each wall facing to whether a door on that wall had to be
        /// centred.
        /// </summary>
        void PlacedDoors(
            Card card,
            List<RoomFeatureDungeon> doors,
            int doorsPlaced,
            Dictionary<WallFacing, bool> mustDoorBeCentered);

        void PlacedRoomFeature(RoomFeatureDungeon rf, bool allowWall);

        void PlacedStairwells(RoomFeatureDungeon rf);

        void PlacingDoor(RoomFeatureDungeon rf, WallFacing facing);

        void PlacingFurnitureAgainstWall(
            RoomFeatureDungeon rf,
            WallFacing facing,
            int attempts,
            bool pickRandomly);

        void SelectedSpot(
            DV3 spot,
            Floorspace.PartitionBlock block,
            RoomFeatureDungeon rf,
            WallFacing facing);

        void StartCreatingRoom(DungeonRoomModel room, Card card);

        void StartFillingRoom(List<Decorator> majors, List<Decorator> minors);

        /// <summary>
        /// The four flags describe the placement mode being tried: against a wall, filling
        /// available space, centred, or hung on a wall.
        /// </summary>
        void TryToPlace(
            RoomFeatureDungeon rf,
            bool againstWall,
            bool fillAvailableSpace,
            bool centerItem,
            bool isWallHanging);
    }
}
