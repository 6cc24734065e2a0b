/*
 * Forwards each dungeon-generation debug event to every registered observer by calling the same
 * method, with the same arguments, on each one in turn. It implements the observer interface
 * itself, so it can be handed to the generator wherever a single observer is expected. The only
 * state is the observer list. Registration order is notification order, and an exception thrown by
 * one observer stops delivery to the observers after it. With no observers registered, every event
 * call does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
public class DunGenDebugDispatcher : IDunGenDebugObserver
{
    /// <summary>
    /// Holds the registered observers in the order they were added. Every event method walks this
    /// list from front to back.
    /// </summary>
    List<IDunGenDebugObserver> observers = new List<IDunGenDebugObserver>();

    /// <summary>
    /// Contains compares with Equals, so registering the same instance twice keeps a single entry
    /// and that observer still gets each event only once.
    /// </summary>
    public void AddObserver(IDunGenDebugObserver observer)
    {
        if (!observers.Contains(observer))
            observers.Add(observer);
    }
    /// <summary>
    /// List.Remove drops only the first matching entry and returns false when there is none, so
    /// removing an observer that was never added is harmless.
    /// </summary>
    public void RemoveObserver(IDunGenDebugObserver observer)
    {
        observers.Remove(observer);
    }


    /// <summary>
    /// For example, with a full-log observer and a room observer registered in that order, the full
    /// log appends its start line before the room observer sees the call.
    /// </summary>
    public void StartCreatingRoom(DungeonRoomModel room, Card card)
    {
        observers.ForEach(x => x.StartCreatingRoom(room, card));
    }

    /// <summary>
    /// The one-line methods below follow the same pattern: each passes its arguments through
    /// unchanged to every observer, and none filters, copies or checks them.
    /// </summary>
    public void FailedToPlaceStairwells(DungeonRoom roomType) { observers.ForEach(x => x.FailedToPlaceStairwells(roomType)); }
    public void PlacedStairwells(RoomFeatureDungeon rf) { observers.ForEach(x => x.PlacedStairwells(rf)); }
    public void PlacedColumns() { observers.ForEach(x => x.PlacedColumns()); }
    public void FailedToPlaceRoomFeature(RoomFeatureDungeon rf, string reason, Floorspace floorspace, bool allowWall) { observers.ForEach(x => x.FailedToPlaceRoomFeature(rf, reason, floorspace, allowWall)); }
    public void PlacedRoomFeature(RoomFeatureDungeon rf, bool allowWall) { observers.ForEach(x => x.PlacedRoomFeature(rf, allowWall)); }
    public void CreatedRoom(DungeonRoomModel dungeonRoomModel, Card card) { observers.ForEach(x => x.CreatedRoom(dungeonRoomModel, card)); }
    public void DecoratingRoom() { observers.ForEach(x => x.DecoratingRoom()); }
    public void FailedToFindDoorPrefab(float length, float height) { observers.ForEach(x => x.FailedToFindDoorPrefab(length, height)); }
    public void FailedToFindPlaceFor(Decorator decorator, int totalAttempts) { observers.ForEach(x => x.FailedToFindPlaceFor(decorator, totalAttempts)); }
    public void FailedToFindPrefabFor(Decorator decorator, DungeonRace race) { observers.ForEach(x => x.FailedToFindPrefabFor(decorator, race)); }
    public void FailedToFindSpecifiedDoorPrefab(DoorSharedData doorSharedData) { observers.ForEach(x => x.FailedToFindSpecifiedDoorPrefab(doorSharedData)); }
    public void FailedToFindWallSpace(RoomFeatureDungeon rf, int indexx, int indexy, int indexz, string reason, Floorspace floorspace) { observers.ForEach(x => x.FailedToFindWallSpace(rf, indexx, indexy, indexz, reason, floorspace)); }
    public void FailedToPlaceDoor(RoomFeatureDungeon rf, WallFacing facing, int attempts) { observers.ForEach(x => x.FailedToPlaceDoor(rf, facing, attempts)); }
    public void FailedToPlaceWallHangingBecauseItsTooBig(RoomFeatureDungeon rf, float heightRequired, int roomHeight) { observers.ForEach(x => x.FailedToPlaceWallHangingBecauseItsTooBig(rf, heightRequired, roomHeight)); }
    public void FillingFurnitureAgainstWall(RoomFeatureDungeon rf, WallFacing facing, int attempts, float spaceBetween, bool pickRandomly) { observers.ForEach(x => x.FillingFurnitureAgainstWall(rf, facing, attempts, spaceBetween, pickRandomly)); }
    public void FoundAvailablePartitions(RoomFeatureDungeon rf, WallFacing facing, float spaceNeeded, List<Floorspace.PartitionBlock> partitions) { observers.ForEach(x => x.FoundAvailablePartitions(rf, facing, spaceNeeded, partitions)); }
    public void FoundPlaceFor(RoomFeatureDungeon choice, DV3 spot, int attempts) { observers.ForEach(x => x.FoundPlaceFor(choice, spot, attempts)); }
    public void PlacedDoors(Card card, List<RoomFeatureDungeon> doors, int doorsPlaced, Dictionary<WallFacing, bool> mustDoorBeCentered) { observers.ForEach(x => x.PlacedDoors(card, doors, doorsPlaced, mustDoorBeCentered)); }
    public void PlacingDoor(RoomFeatureDungeon rf, WallFacing facing) { observers.ForEach(x => x.PlacingDoor(rf, facing)); }
    public void PlacingFurnitureAgainstWall(RoomFeatureDungeon rf, WallFacing facing, int attempts, bool pickRandomly) { observers.ForEach(x => x.PlacingFurnitureAgainstWall(rf, facing, attempts, pickRandomly)); }
    public void SelectedSpot(DV3 spot, Floorspace.PartitionBlock block, RoomFeatureDungeon rf, WallFacing facing) { observers.ForEach(x => x.SelectedSpot(spot, block, rf, facing)); }
    public void StartFillingRoom(List<Decorator> majors, List<Decorator> minors) { observers.ForEach(x => x.StartFillingRoom(majors, minors)); }
    public void TryToPlace(RoomFeatureDungeon rf, bool againstWall, bool fillAvailableSpace, bool centerItem, bool isWallHanging) { observers.ForEach(x => x.TryToPlace(rf, againstWall, fillAvailableSpace, centerItem, isWallHanging)); }
    public void FailedToFindTagInLibrary(string tag) { observers.ForEach(x => x.FailedToFindTagInLibrary(tag)); }
    public void FilledSlot(string region, FillableRoomFeatureDungeon parent, RoomFeatureDungeon rf) { observers.ForEach(x => x.FilledSlot(region, parent, rf)); }
}
}
