/*
 * Data model for a grid dungeon built room by room. Each RoomDD sits at integer x,y in a
 * DungeonArchitect, holds at most one door per wall, and carries content flags such as trap, key
 * and lever. AddDoors grows the layout outward: it links the door used to enter back to the new
 * room and opens walls that face no existing room. ShortestPathLength runs A* over rooms under the
 * locked-door rule, so locked or stuck doors lengthen or cut measured routes. DoorDD records both
 * rooms a door joins and where its key and levers lie.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;
using Newtonsoft.Json;
using Defiance.SaveSystem;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// Groups the cards of one dungeon level by level number so they can be saved.
    /// </summary>
    public class DungeonLevel : ISaveable
    {
        public int level;
        public List<Card> cards = new List<Card>();
    }
    
    /// <summary>
    /// One grid cell of the generated layout; door fields and flags are filled in as generation
    /// proceeds.
    /// </summary>
    public class RoomDD
    {
        /// <summary>
        /// Cache built by GetDoors; null until that first call.
        /// </summary>
        public List<DoorDD> doors;

        /// <summary>
        /// One door per wall, written through SetDoor.
        /// </summary>
        public DoorDD doorEast;
        public DoorDD doorWest;
        public DoorDD doorSouth;
        public DoorDD doorNorth;

        public bool trap;
        public bool key;
        public bool lever;
        public bool leverFake;
        public bool criticalPath;
        public bool end;
        public bool start;

        public int x;
        public int y;

        public string text;
        public int id;
        public int distanceFromStart;

        /// <summary>
        /// Grid used by RoomNextTo and CheckRoomsAroundMe. The parameterless constructor leaves it
        /// null, so those calls need the other constructor.
        /// </summary>
        private DungeonArchitect dungeonDD;

        public RoomDD()
        {

        }

        public RoomDD(int _x, int _y, DungeonArchitect _dungeonDD, string _text = null)
        {
            x = _x;
            y = _y;
            dungeonDD = _dungeonDD;
            text = _text;
        }

        /// <summary>
        /// criticalPath is not part of this test, so a room that is only on the critical path still
        /// counts as empty.
        /// </summary>
        public bool Empty()
        {
            return (!trap && !key && !lever && !leverFake && !end && !start);
        }

        public override string ToString()
        {
            return id.ToString();
        }

        /// <summary>
        /// Comparison for List.Sort that orders rooms by how many content flags they carry, fewest
        /// first. For example, a trap-and-key room (2) against an empty room (0) returns 2, so the
        /// empty room sorts first.
        /// </summary>
        public static int CompareByEmptiness(RoomDD a, RoomDD b)
        {
            int aCount = 0;
            if (a.trap) aCount++;
            if (a.key) aCount++;
            if (a.lever) aCount++;
            if (a.leverFake) aCount++;
            // Start and end share one count, so a room flagged as both still adds only 1.
            if (a.end || a.start) aCount++;

            int bCount = 0;
            if (b.trap) bCount++;
            if (b.key) bCount++;
            if (b.lever) bCount++;
            if (b.leverFake) bCount++;
            if (b.end || b.start) bCount++;

            return aCount - bCount;
        }

        /// <summary>
        /// Any of the four walls can come up, including one that already has a door, which SetDoor
        /// then overwrites.
        /// </summary>
        public DoorDD AddRandomDoor(Random random)
        {
            return AddDoor(GetRandomDirection(random));
        }

        /// <summary>
        /// An unknown facing changes nothing. The cached doors list is not touched.
        /// </summary>
        public void SetDoor(WallFacing n, DoorDD d)
        {
            if (n == WallFacing.East) doorEast = d;
            if (n == WallFacing.North) doorNorth = d;
            if (n == WallFacing.South) doorSouth = d;
            if (n == WallFacing.West) doorWest = d;
        }

        /// <summary>
        /// The new door starts with only room1 set; room2 is filled in when the next room's
        /// AddDoors receives it as from.
        /// </summary>
        public DoorDD AddDoor(WallFacing n)
        {
            DoorDD door = new DoorDD();
            door.travelDirection = n;
            door.room1 = this;
            SetDoor(n, door);
            return door;
        }

        /// <summary>
        /// Built on the first call and then reused, so a door set after that call is missing from
        /// the result. The order is east, west, north, south.
        /// </summary>
        public List<DoorDD> GetDoors()
        {
            if (doors != null)
                return doors;

            doors = new List<DoorDD>();

            if (doorEast != null) doors.Add(doorEast);
            if (doorWest != null) doors.Add(doorWest);
            if (doorNorth != null) doors.Add(doorNorth);
            if (doorSouth != null) doors.Add(doorSouth);

            return doors;
        }

        /// <summary>
        /// from is written to without a check, so a null from throws here.
        /// </summary>
        public List<DoorDD> AddDoors(Random random, int count, DoorDD from)
        {
            // the door we entered with, points back to us.
            from.room2 = this;

            List<WallFacing> currentDirections = new List<WallFacing>();
            List<WallFacing> possibleDirections = new List<WallFacing>();
            List<DoorDD> doorsAdded = new List<DoorDD>();
            

            // Starts from the walls that face an existing room, so a new door never points into an
            // occupied cell.
            possibleDirections = CheckRoomsAroundMe();

            for (int i = 0; i < count; i++)
            {
                // Once all four walls are excluded, the remaining iterations do nothing, so fewer
                // than count doors can come back. For example, with two neighbours and count 3, at
                // most two doors are added.
                if (possibleDirections.Count < 4)
                {
                    WallFacing direction = GetDirection(random, possibleDirections);
                    currentDirections.Add(direction);
                    // Adding the pick to the exclusions stops a later iteration from choosing the
                    // same wall again.
                    possibleDirections.Add(direction);
                }
            }

            foreach (var item in currentDirections)
            {
                doorsAdded.Add(AddDoor(item));
            }
            
            return doorsAdded;

        }

        /// <summary>
        /// North is y-1 and south is y+1, so y grows southward. An unknown facing returns null.
        /// </summary>
        public RoomDD RoomNextTo(WallFacing d)
        {
            switch (d)
            {
                case WallFacing.North:
                    return dungeonDD.RoomAt(x, y - 1);
                case WallFacing.South:
                    return dungeonDD.RoomAt(x, y + 1);
                case WallFacing.East:
                    return dungeonDD.RoomAt(x + 1, y);
                case WallFacing.West:
                    return dungeonDD.RoomAt(x - 1, y);
                default:
                    return null;
            }
        }

        public List<WallFacing> CheckRoomsAroundMe()
        {
            List<WallFacing> takenDirections = new List<WallFacing>();

            if (dungeonDD.RoomAt(x - 1, y) != null) takenDirections.Add(WallFacing.West);
            if (dungeonDD.RoomAt(x + 1, y) != null) takenDirections.Add(WallFacing.East);
            if (dungeonDD.RoomAt(x, y - 1) != null) takenDirections.Add(WallFacing.North);
            if (dungeonDD.RoomAt(x, y + 1) != null) takenDirections.Add(WallFacing.South);
            
            return takenDirections;
        }

        /// <summary>
        /// A null notThese leaves all four walls as candidates. AddDoors calls this only while
        /// fewer than four walls are excluded, so the list it passes never empties.
        /// </summary>
        public WallFacing GetDirection(Random random, List<WallFacing> notThese)
        {
            List<WallFacing> candidates = new List<WallFacing>() { WallFacing.North, WallFacing.South, WallFacing.East, WallFacing.West };

            if (notThese != null)
            {
                foreach (var notThisOne in notThese)
                {
                    candidates.Remove(notThisOne);
                }
            }
                    
            return utility.ChooseOne(random, candidates);
        }

        public WallFacing GetRandomDirection(Random random)
        {
            return GetDirection(random, null);
        }

        public WallFacing Opposite(WallFacing d)
        {
            if (d == WallFacing.East) return WallFacing.West;
            if (d == WallFacing.West) return WallFacing.East;
            if (d == WallFacing.North) return WallFacing.South;
            if (d == WallFacing.South) return WallFacing.North;
            // Any other value falls back to East.
            return WallFacing.East;
        }

        /// <summary>
        /// Runs A* between the two rooms with a search cap of 1000 under the locked-door rule. The
        /// step count is the number of solution nodes minus one, so a three-room solution gives 2.
        /// </summary>
        public int ShortestPathLength(RoomDD other)
        {
            AStar astar = new AStar();

            AStarNodeRoom start = new AStarNodeRoom(null, null, 0, other);
            AStarNodeRoom end = new AStarNodeRoom(null, start, 0, this);

            astar.FindPath(end, start, new AStarRulesDungeonDelvingPathingRespectLockedDoors(), 1000);

            return astar.Solution.Count - 1;

        }

        /// <summary>
        /// Squared Euclidean distance avoids a square root. For example, (0,0) to (3,4) gives 25.
        /// </summary>
        public int SquaredDistance(RoomDD other)
        {
            return (other.x - x) * (other.x - x) + (other.y - y) * (other.y - y);
        }
    }

    /// <summary>
    /// A door joining room1, the room that created it, to room2, the room reached through
    /// travelDirection. locked or stuck make the delving path rule refuse it; the location fields
    /// name the rooms holding its key, lever and fake lever.
    /// </summary>
    public class DoorDD    
    {
        public bool locked;
        public bool stuck;
        public RoomDD keyLocation;
        public RoomDD leverLocation;
        public RoomDD leverFakeLocation;
        public RoomDD room1;
        public RoomDD room2;
        public WallFacing travelDirection;

    }

    [System.Serializable]
    public class DungeonDestroyed
    {
        public int id;
        public string name;
    }
}
