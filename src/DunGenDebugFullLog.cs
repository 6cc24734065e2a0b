/*
 * Builds a text transcript of one room's generation in a StringBuilder and writes the whole
 * transcript to the Unity console in one Debug.Log call when the room is finished.
 * StartCreatingRoom replaces the builder, so each room begins with an empty transcript. Most
 * overridden events append one line, and StartFillingRoom appends several. CreatedRoom adds a
 * closing line and prints the buffer. Events this class does not override, such as FilledSlot,
 * fall through to the base's empty methods and leave no trace. Calls made after CreatedRoom keep
 * appending to the printed buffer until the next StartCreatingRoom discards it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Archmage
{
public class DunGenDebugFullLog : DunGenDebugObserver
{
    /// <summary>
    /// Initialised at construction so events that arrive before the first StartCreatingRoom append
    /// to a real builder instead of throwing.
    /// </summary>
    StringBuilder log = new StringBuilder();

    public override void StartCreatingRoom(DungeonRoomModel room, Card card)
    {
        // Creates a new builder instead of clearing the old one, which discards anything left from
        // the previous room, including events logged after its CreatedRoom.
        log = new StringBuilder();
        log.AppendLine($"Start Creating Room -- RoomType: {room.roomType} Race: {room.raceType} Decorating Race: {room.raceForDecorationType}");
    }
    public override void CreatedRoom(DungeonRoomModel dungeonRoomModel, Card card)
    {
        log.AppendLine("Finished creating room");
        // This is the only place the transcript is printed. A room whose generation never reaches
        // CreatedRoom never shows up in the console. The buffer is not reset here.
        Debug.Log(log.ToString());
    }
    public override void DecoratingRoom()
    {
        log.AppendLine("Decorating room");
    }
    public override void FailedToFindDoorPrefab(float length, float height)
    {
        log.AppendLine($"Unable to find door prefab with a length <= {length} and height <= {height}");
    }
    public override void FailedToFindPlaceFor(Decorator decorator, int totalAttempts)
    {
        // The decorator is written through its ToString, so the line shows whatever that override
        // returns.
        log.AppendLine($"Unable to find something to place after {totalAttempts} that matches: {decorator}");
    }
    public override void FailedToFindPrefabFor(Decorator decorator, DungeonRace race)
    {
        log.AppendLine($"Unable to find prefab for decorator: {decorator} using Race: {race}");
    }
    public override void FailedToFindSpecifiedDoorPrefab(DoorSharedData doorSharedData)
    {
        // Reads doorSharedData.prefab, so a null doorSharedData throws here. The same holds for rf
        // or choice in the lines below that read .prefab.
        log.AppendLine("Unable to find door prefab specified by the shared door data: " + doorSharedData.prefab);
    }
    public override void FailedToFindWallSpace(RoomFeatureDungeon rf, int indexx, int indexy, int indexz, string reason, Floorspace floorspace)
    {
        // The three indices are printed as a tuple, for example (2, 0, 5). The floorspace argument
        // is not logged.
        log.AppendLine($"Unable to find wall space for {rf} at ({indexx}, {indexy}, {indexz}) with prefab ({rf.prefab}): {reason}");
    }
    public override void FailedToPlaceDoor(RoomFeatureDungeon rf, WallFacing facing, int attempts)
    {
        log.AppendLine($"Unable to place door on the {facing} wall with prefab ({rf.prefab}) after {attempts} attempts");
    }
    public override void FailedToPlaceRoomFeature(RoomFeatureDungeon rf, string reason, Floorspace floorspace, bool allowWall)
    {
        log.AppendLine($"Unable to place {rf} with prefab ({rf.prefab}): {reason}. Can collide with wall: {allowWall}");
    }
    public override void FailedToPlaceStairwells(DungeonRoom roomType)
    {
        log.AppendLine( "Unable to place stairwells." );
    }
    public override void FailedToPlaceWallHangingBecauseItsTooBig(RoomFeatureDungeon rf, float heightRequired, int roomHeight)
    {
        log.AppendLine($"Unable to place wall hanging {rf} (prefab = {rf.prefab}) since it's larger than the room. Height: {heightRequired} Room Height: {roomHeight}");
    }
    public override void FillingFurnitureAgainstWall(RoomFeatureDungeon rf, WallFacing facing, int attempts, float spaceBetween, bool pickRandomly)
    {
        log.AppendLine($"Attempting to fill up the {facing} wall with {rf} (prefab = {rf.prefab}). Attempts Available: {attempts} Space Between: {spaceBetween} Pick Random Wall: {pickRandomly}");
    }
    public override void FoundAvailablePartitions(RoomFeatureDungeon rf, WallFacing facing, float spaceNeeded, List<Floorspace.PartitionBlock> partitions)
    {
        // Reads partitions.Count, so the list must not be null. An empty list logs "Found 0
        // available partitions".
        log.AppendLine($"Found {partitions.Count} available partitions for {rf} (prefab = {rf.prefab}) on wall {facing}. Space Required = {spaceNeeded}");
    }
    public override void FoundPlaceFor(RoomFeatureDungeon choice, DV3 spot, int attempts)
    {
        log.AppendLine($"Found place for {choice} (prefab = {choice.prefab}) at {spot} after {attempts} attempts.");
    }
    public override void PlacedColumns()
    {
        log.AppendLine( "Finished Placing Columns" );
    }
    public override void PlacedDoors(Card card, List<RoomFeatureDungeon> doors, int doorsPlaced, Dictionary<WallFacing, bool> mustDoorBeCentered)
    {
        // Compares doors.Count with doorsPlaced. For example, with 4 doors and 2 placed, the line
        // is "Placed 2 out of 4 doors." With 3 of 3, or more placed than listed, the else branch
        // runs and gives "Placed all 3 doors."
        if (doors.Count > doorsPlaced)
            log.AppendLine($"Placed {doorsPlaced} out of {doors.Count} doors.");
        else
        {
            if (doorsPlaced > 1)
                log.AppendLine($"Placed all {doorsPlaced} doors.");
            else
            {
                // Reached only when doorsPlaced is at most 1 and not below doors.Count. A count of
                // exactly 1 gets the singular wording, and anything else, zero included, gets
                // "Placed 0 doors."
                if (doorsPlaced == 1)
                    log.AppendLine("Placed 1 door.");
                else
                    log.AppendLine("Placed 0 doors.");
            }
        }
    }
    public override void PlacedRoomFeature(RoomFeatureDungeon rf, bool allowWall)
    {
        log.AppendLine($"Placed {rf} (prefab = {rf.prefab}). Can collide with wall: {allowWall}");
    }
    public override void PlacedStairwells(RoomFeatureDungeon rf)
    {
        log.AppendLine($"Placed stairwell: {rf} (prefab = {rf.prefab})");
    }
    public override void PlacingDoor(RoomFeatureDungeon rf, WallFacing facing)
    {
        log.AppendLine($"Attempting to place door {rf} (prefab = {rf.prefab}) on the {facing} wall.");
    }
    public override void PlacingFurnitureAgainstWall(RoomFeatureDungeon rf, WallFacing facing, int attempts, bool pickRandomly)
    {
        log.AppendLine($"Attempting to place {rf} (prefab = {rf.prefab}) against {facing} wall. {attempts} attempts available. Pick random wall: {pickRandomly}");
    }
    public override void SelectedSpot(DV3 spot, Floorspace.PartitionBlock block, RoomFeatureDungeon rf, WallFacing facing)
    {
        log.AppendLine($"Selected spot for {rf} (prefab = {rf.prefab}) at {spot} on the {facing} wall.");
    }
    public override void StartFillingRoom(List<Decorator> majors, List<Decorator> minors)
    {
        log.AppendLine("Start filling room");
        log.AppendLine("Majors:");
        // Each decorator becomes one dash-prefixed line under its header. An empty list leaves the
        // header on its own, and a null list throws.
        foreach ( Decorator d in majors )
        {
            log.AppendLine($"-{d}");
        }
        log.AppendLine("Minors:");
        foreach ( Decorator d in minors )
        {
            log.AppendLine($"-{d}");
        }
    }
    public override void TryToPlace(RoomFeatureDungeon rf, bool againstWall, bool fillAvailableSpace, bool centerItem, bool isWallHanging)
    {
        log.AppendLine($"Trying to place {rf} (prefab = {rf.prefab}). againstWall: {againstWall} fillAvailableSpace: {fillAvailableSpace} center-piece: {centerItem} wall-hanging: {isWallHanging}");
    }
    public override void FailedToFindTagInLibrary(string tag)
    {
        log.AppendLine($"Unable to find \"{tag}\" in the library.");
    }
}
}
