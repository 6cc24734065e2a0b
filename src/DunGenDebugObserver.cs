/*
 * Gives every observer event an empty virtual body, so a subclass overrides only the events it
 * cares about and every other event is ignored without error. Being abstract, it is used only
 * through subclasses such as the full log, which builds on these no-op defaults. It holds no state
 * and adds no ordering of its own.
 */
using System.Collections.Generic;

namespace Archmage
{
public abstract class DunGenDebugObserver : IDunGenDebugObserver
{
    /// <summary>
    /// These events mark steps of building and filling a room. The full log starts its transcript
    /// on StartCreatingRoom.
    /// </summary>
    public virtual void StartCreatingRoom(DungeonRoomModel room, Card card) {}
    public virtual void PlacingDoor(RoomFeatureDungeon rf, WallFacing facing) {}
    public virtual void PlacedDoors(Card card, List<RoomFeatureDungeon> doors, int doorsPlaced, Dictionary<WallFacing, bool> mustDoorBeCentered) {}
    public virtual void PlacedStairwells(RoomFeatureDungeon rf) {}
    public virtual void PlacedColumns() {}
    public virtual void PlacedRoomFeature(RoomFeatureDungeon rf, bool allowWall) {}
    public virtual void StartFillingRoom(List<Decorator> majors, List<Decorator> minors) {}
    public virtual void DecoratingRoom() {}
    public virtual void PlacingFurnitureAgainstWall(RoomFeatureDungeon rf, WallFacing facing, int attempts, bool pickRandomly) {}
    /// <summary>
    /// The full log does not override FilledSlot, so slot-filling events produce no output there.
    /// </summary>
    public virtual void FilledSlot(string region, FillableRoomFeatureDungeon fillableRoomFeatureDungeon, RoomFeatureDungeon feature) {}
    public virtual void FillingFurnitureAgainstWall(RoomFeatureDungeon rf, WallFacing facing, int attempts, float spaceBetween, bool pickRandomly) {}

    /// <summary>
    /// These events report completion, failed lookups or placements, and the spots chosen during
    /// placement searches. CreatedRoom is where the full log prints its transcript.
    /// </summary>
    public virtual void CreatedRoom(DungeonRoomModel dungeonRoomModel, Card card) {}
    public virtual void FailedToFindDoorPrefab(float length, float height) {}
    public virtual void FailedToFindPlaceFor(Decorator decorator, int totalAttempts) {}
    public virtual void FailedToFindPrefabFor(Decorator decorator, DungeonRace race) {}
    public virtual void FailedToFindSpecifiedDoorPrefab(DoorSharedData doorSharedData) {}
    public virtual void FailedToFindTagInLibrary(string tag) {}
    public virtual void FailedToFindWallSpace(RoomFeatureDungeon rf, int indexx, int indexy, int indexz, string reason, Floorspace floorspace) {}
    public virtual void FailedToPlaceDoor(RoomFeatureDungeon rf, WallFacing facing, int attempts) {}
    public virtual void FailedToPlaceRoomFeature(RoomFeatureDungeon rf, string reason, Floorspace floorspace, bool allowWall) {}
    public virtual void FailedToPlaceStairwells(DungeonRoom roomType) {}
    public virtual void FailedToPlaceWallHangingBecauseItsTooBig(RoomFeatureDungeon rf, float heightRequired, int roomHeight) {}
    public virtual void FoundAvailablePartitions(RoomFeatureDungeon rf, WallFacing facing, float spaceNeeded, List<Floorspace.PartitionBlock> partitions) {}
    public virtual void FoundPlaceFor(RoomFeatureDungeon choice, DV3 spot, int attempts) {}
    public virtual void SelectedSpot(DV3 spot, Floorspace.PartitionBlock block, RoomFeatureDungeon rf, WallFacing facing) {}
    public virtual void TryToPlace(RoomFeatureDungeon rf, bool againstWall, bool fillAvailableSpace, bool centerItem, bool isWallHanging) {}
}
}
