namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Defiance;

    public class DungeonArchitect
    {
        public int id;
        public List<RoomDD> rooms;
        public List<DoorDD> unfinishedDoors;
        public RoomDD startRoom;
        public RoomDD endRoom;

        public RoomDD RoomAt(int _x, int _y)
        {
            // Linear scan of all rooms; returns null when no room is at that position.
            return rooms.Where(x => x.x == _x && x.y == _y).FirstOrDefault();
        }

        public DungeonArchitect()
        {
            id = 0;
        }
        private int NextId()
        {
            id++;
            return id;
        }

        public void GenerateMap(Random random, int minSize, int maxSize)
        {
            id = 0;
            rooms = new List<RoomDD>();
            unfinishedDoors = new List<DoorDD>();

            RoomDD startRoom = new RoomDD(0,0,this,"start");
            startRoom.start = true;
            rooms.Add(startRoom);

            DoorDD initialDoor = startRoom.AddRandomDoor(random);
            unfinishedDoors.Add(initialDoor);

            while (unfinishedDoors.Count > 0)
            {
                // Doors are taken first in, first out, so the map grows breadth-first out from the
                // start room.
                initialDoor = unfinishedDoors[0];
                unfinishedDoors.RemoveAt(0);


                int newRoomPosX = initialDoor.room1.x;
                int newRoomPosY = initialDoor.room1.y;

                // check if another room happens to be adjacent in the direction we're looking at
                RoomDD roomInDirection = initialDoor.room1.RoomNextTo(initialDoor.travelDirection);
                // When a room already sits where the door leads, the door links to it instead of
                // making a new room. No doors are added in this case.
                if (roomInDirection != null)
                {
                    initialDoor.room2 = roomInDirection;
                    // Records the door on the matching wall of the existing room so both sides see
                    // the connection.
                    initialDoor.room2.SetDoor(initialDoor.room2.Opposite(initialDoor.travelDirection), initialDoor);
                    continue;
                }

                // Make a new room given that door
                RoomDD room = MakeRoomWithDoor(newRoomPosX, newRoomPosY, initialDoor); // includes its door as the opposite door of the new room

                // Decide how many doors to add
                int roomsToAdd = 0;
                int random20 = 0;

                
                bool sizeSatisfied = false;
                // Rerolls only dead-end rolls (1..5) while the map is below minSize. Any roll of
                // 6..20 ends the loop, so it keeps at least one new door and growth continues. For
                // example, with 3 rooms and minSize 10, a roll of 4 is thrown again.
                while (sizeSatisfied == false)
                {
                    random20 = utility.d20(random);
                    sizeSatisfied = true;
                    if (rooms.Count < minSize && random20.Between(1, 5))
                    {
                        sizeSatisfied = false;
                        continue;
                    }
                }
                // Once maxSize is reached every new room is a dead end, so the queue can drain.
                // Rooms can still be created for doors already queued.
                if (rooms.Count >= maxSize) random20 = 1;

                // 25% chance for a room to be a dead end
                if (random20.Between(1, 5)) roomsToAdd = 0;
                else if (random20.Between(6, 15)) roomsToAdd = 1;
                else if (random20.Between(16, 18)) roomsToAdd = 2;
                else if (random20.Between(19, 20)) roomsToAdd = 3;

                if (roomsToAdd > 0)
                {
                    unfinishedDoors.AddRange(room.AddDoors(random, roomsToAdd, initialDoor));
                }



            }

            // Make sure there is at least one dead end in the dungeon. If there is none, add a dead end room next to a random room
            if (rooms.Where(x => !x.start && x.GetDoors().Count == 1).Count() < 1)
            {
                // Only rooms with a free wall facing an empty cell are chosen, so
                // availableWalls below is never empty.
                RoomDD deadEndableRoom = rooms.Where(x => x.start == false && x.GetDoors().Count() < 4 && new[] { WallFacing.North, WallFacing.South, WallFacing.East, WallFacing.West }.Any(w => x.RoomNextTo(w) == null)).ChooseOne(random);
                if (deadEndableRoom != null) // null when no room has a free wall facing an empty cell
                {
                    List<WallFacing> availableWalls = new List<WallFacing>();
                    if (deadEndableRoom.doorNorth == null && deadEndableRoom.RoomNextTo(WallFacing.North) == null) availableWalls.Add(WallFacing.North);
                    if (deadEndableRoom.doorSouth == null && deadEndableRoom.RoomNextTo(WallFacing.South) == null) availableWalls.Add(WallFacing.South);
                    if (deadEndableRoom.doorEast == null && deadEndableRoom.RoomNextTo(WallFacing.East) == null) availableWalls.Add(WallFacing.East);
                    if (deadEndableRoom.doorWest == null && deadEndableRoom.RoomNextTo(WallFacing.West) == null) availableWalls.Add(WallFacing.West);

                    WallFacing directionSelected = availableWalls.ChooseOne(random);
                    DoorDD newDeadEndDoor = deadEndableRoom.AddDoor(directionSelected);
                    // The new room takes its door as its only door, which makes it a dead end.
                    RoomDD newDeadEndRoom = MakeRoomWithDoor(deadEndableRoom.x, deadEndableRoom.y, newDeadEndDoor);

                    // clear the cached door list so it is rebuilt with the new door
                    deadEndableRoom.doors = null;
                }
            }


            // Pathfind from every room to the start to find its distance from the start
            AStar solver = new AStar();
            // The start room is always added first, so rooms[0] is the start room. The local
            // startRoom in this method shadows the field, and this line sets the field.
            this.startRoom = rooms[0];
            // Starts at 1, so the start room keeps its existing distanceFromStart.
            for(int i = 1; i < rooms.Count; i++) {
                RoomDD goal = rooms[i];
                AStarNodeRoom initialCoordinate = new AStarNodeRoom(null, null, 0, goal);
                AStarNodeRoom destinationCoordinate = new AStarNodeRoom(null, initialCoordinate, 0, startRoom);

                solver.FindPath(destinationCoordinate, initialCoordinate, new AStarRulesDungeonDelvingPathingRespectLockedDoors(), 1000);
                // Solution counts rooms, so subtracting 1 gives doors crossed. For example, a
                // neighbour of the start has a 2-room path and a distance of 1.
                goal.distanceFromStart = solver.Solution.Count - 1; // shortest path from room i to room 0
               
                // Debug label showing the room id and its door count
                goal.GetDoors();
                if (goal.text == null) {
                    goal.text = $"  {goal.id}\n{goal.doors.Count}d ";
                }
            }

            // Relies on GetDoors having filled the door cache in the loop above. Picks the
            // single-door room with the greatest distanceFromStart; First throws if no room has
            // exactly one door, which the dead-end pass is there to prevent.
            endRoom = rooms.Where(x => x.doors.Count == 1).OrderByDescending(x => x.distanceFromStart).First();
            endRoom.end = true;

            // FINAL PASS: bolster gameplay elements that happen on the critical path to make the critical path interesting
            MakeCriticalPathInteresting(random);
        }

        private RoomDD MakeRoomWithDoor(int posX, int posY, DoorDD d)
        {
            // The room is first built at the parent's position. The switch then moves it one step
            // in the travel direction (North means y - 1) and hangs the door on the opposite wall.
            RoomDD room = new RoomDD(posX, posY, this);
            rooms.Add(room);
            // Ids start at 1 after GenerateMap resets id to 0.
            room.id = NextId();
            switch (d.travelDirection)
            {
                case WallFacing.North: posY--; room.doorSouth = d; break;
                case WallFacing.South: posY++; room.doorNorth = d; break;
                case WallFacing.East: posX++; room.doorWest = d; break;
                case WallFacing.West: posX--; room.doorEast = d; break;
            }
            room.x = posX;
            room.y = posY;
            d.room2 = room;
            return room;
        }

        private void MakeCriticalPathInteresting(Random random)
        {
            List<RoomDD> criticalPath = FindCriticalPath(startRoom, endRoom);
            // criticalPath runs from start to end, and this reversed copy runs from end to start.
            // So i walks backward from the end room, and nextRoom is always the neighbour one step
            // closer to the start.
            List<RoomDD> criticalPathFull = criticalPath.AsEnumerable().Reverse().ToList();

            for (int i = 0; i < criticalPathFull.Count - 1; i++)
            {
                // i2 is r's index in the unreversed criticalPath. For example, with 6 rooms and i
                // = 0 (the end room), i2 = 5, so Take(i2) in LockDoor keeps only the 5 rooms on
                // the start side of r.
                int i2 = criticalPathFull.Count - 1 - i;
                RoomDD r = criticalPathFull[i];
                RoomDD nextRoom = criticalPathFull[i + 1];

                r.criticalPath = true;

                // Always try to lock the end room's door towards the next room of the critical path
                if (r.end == true)
                {
                    // The end room has exactly one door, so this is the door toward the path.
                    DoorDD lastDoor = r.doors.Where(x => x.room1 == nextRoom || x.room2 == nextRoom).First();

                    LockDoor(random, r, lastDoor, criticalPath, i2);
                }

                // 15% chance to add a trap to rooms that don't already have something in them
                if (r.Empty())
                {
                    // For empty rooms, a roll of 1..3 places a trap (15%) and a roll of 4..8 may
                    // lock the door toward the start.
                    int random20 = utility.d20(random);
                    if (random20.Between(1, 3))
                    {
                        r.trap = true;
                    }
                    // Only locks when at least 4 more path rooms lie toward the start (i <= Count
                    // - 5). For example, with 8 rooms only i = 0..3 qualify.
                    if (random20.Between(4, 8) && i <= criticalPathFull.Count - 1 - 4) // -1 for end, -4 to ensure we at least have 3 critical path spots available for key/lever
                    {                                                               
                        DoorDD lockableDoor = r.doors.Where(x => x.room1 == nextRoom || x.room2 == nextRoom).First();
                        LockDoor(random, r, lockableDoor, criticalPath, i2);
                    }
                }
            }
        }

        private List<RoomDD> FindCriticalPath(RoomDD startRoom, RoomDD endRoom)
        {
            AStar solver = new AStar();

            // The search runs from the end room to the start room. Solution order is what
            // MakeCriticalPathInteresting reverses.
            AStarNodeRoom initialCoordinate = new AStarNodeRoom(null, null, 0, endRoom);
            AStarNodeRoom destinationCoordinate = new AStarNodeRoom(null, initialCoordinate, 0, startRoom);

            solver.FindPath(destinationCoordinate, initialCoordinate, new AStarRulesDungeonDelvingPathingRespectLockedDoors(), 1000);

            List<RoomDD> roomDisplaysOnCriticalPath = new List<RoomDD>();
            foreach(AStarNodeRoom node in solver.Solution)
            {
                roomDisplaysOnCriticalPath.Add(node.room);
            }

            return roomDisplaysOnCriticalPath;
        }

        // Tries to lock a door with a key or a lever; if no place for the unlocker is found, the door becomes stuck instead
        private void LockDoor(Random random, RoomDD r /* ROOM at this ID*/, DoorDD d /* DOOR CONNECTED TO NEXT ROOM we are locking*/, List<RoomDD> criticalPathFull, int criticalPathIndex)
        {
            bool emptyOption = false;
            bool keyOption = false;
            bool leverOption = false;

            int random100 = utility.d100(random);

            // With d100 giving 1..100, the split is 1..50 key (50%), 51..69 no unlocker (19%) and
            // 70..100 lever (31%).
            if (random100 <= 50)
            {
                keyOption = true;
            }
            else if (random100 >= 70)
            {
                leverOption = true;
            }
            else
            {
                emptyOption = true;
            }

            if (!emptyOption)
            {
                // Find which Room this doorway leads to
                RoomDD candidateR = d.room1;
                if (candidateR == r) candidateR = d.room2;

                // Temporarily lock the door while searching the rooms reachable beyond it
                d.locked = true;

                SortedDictionary<int, List<RoomDD>> roomsOrderedByDepth = new SortedDictionary<int, List<RoomDD>>();
                {
                    List<RoomDD> visited = new List<RoomDD> { candidateR, r };
                    Queue<RoomDDNode> queue = new Queue<RoomDDNode> { };
                    queue.Enqueue(new RoomDDNode(candidateR, 0));

                    int loopCount = 0;
                    // The loop is capped at 1000 dequeues. Hitting the cap is logged below, and
                    // the depths gathered so far are still used.
                    for (; loopCount < 1000 && !queue.IsEmpty(); loopCount++)
                    {
                        // Dequeue and place our result in adjacent list of rooms at that depth
                        RoomDDNode node = queue.Dequeue();

                        if (!roomsOrderedByDepth.ContainsKey(node.depth))
                        {
                            roomsOrderedByDepth.Add(node.depth, new List<RoomDD> { node.room });
                        }
                        else
                        {
                            roomsOrderedByDepth[node.depth].Add(node.room);
                        }

                        // Start and end rooms are never expanded or offered as unlocker rooms.
                        foreach (RoomDD neighborRoom in node.room.GetDoors().Where(n => n.locked == false).Select(p => p.room1 == node.room ? p.room2 : p.room1).Where(q => !visited.Contains(q) && !q.start && !q.end))
                        {
                            visited.Add(neighborRoom);
                            queue.Enqueue(new RoomDDNode(neighborRoom, node.depth + 1));
                        }
                    }

                    if (loopCount >= 1000)
                    {
                        DLogger.Error(834, $"Exceeded max loop iterations when doing BFS from room {candidateR}", ErrorSeverity.Major, ProcessTag.DelveMap);
                    }
                }

                d.locked = false;

                // With no candidate room the method returns here, so the door stays neither locked
                // nor stuck.
                if (roomsOrderedByDepth.Count <= 0) return;

                // only the part of the critical path before this door
                List<RoomDD> lockAllowedCriticalPath = criticalPathFull.Take(criticalPathIndex).ToList();

                if (Constants.DebugDungeonStructure) LogCandidates(lockAllowedCriticalPath, "Critical Path");
                if (keyOption)
                {
                    RoomDD k;
                    k = FindMostInterestingRoomForPlacingLockedDoorUnlocker(random, roomsOrderedByDepth, lockAllowedCriticalPath, excludeCriticalPath: true, logPrefix: "Ordered Candidates (KEY)");

                    // Any failed placement falls through to the stuck-door branch below.
                    if (k == null) emptyOption = true; // fail the lock
                    else
                    {
                        d.locked = true;
                        k.key = true;
                        d.keyLocation = k;
                    }
                }
                else if (leverOption)
                {
                    // A room that already holds a lever cannot receive another real lever.
                    Func<RoomDD, bool> excludeDoors = new Func<RoomDD, bool>((RoomDD x) => x.lever );

                    // maxDepth 2 keeps only the two shallowest depth lists, which are the rooms
                    // nearest the door.
                    RoomDD l = FindMostInterestingRoomForPlacingLockedDoorUnlocker(random, roomsOrderedByDepth, lockAllowedCriticalPath, excludeCriticalPath: false, excludeMatchingRooms: excludeDoors, maxDepth: 2, logPrefix: "Ordered Candidates (LEVER)");

                    if (l == null) emptyOption = true;
                    else
                    {
                        d.locked = true;
                        l.lever = true;
                        d.leverLocation = l;

                        // 33% chance to also place a fake lever
                        if (utility.d100(random) <= 33)
                        {
                            // The fake lever may go up to three depths deep. It has no lever
                            // exclusion, unlike the real lever.
                            RoomDD l2 = FindMostInterestingRoomForPlacingLockedDoorUnlocker(random, roomsOrderedByDepth, lockAllowedCriticalPath, excludeCriticalPath: false, maxDepth: 3, logPrefix: "Ordered Candidates (FAKE LEVER)");

                            if (l2 != null)
                            {
                                l2.leverFake = true;
                                d.leverFakeLocation = l2;
                            }
                        }
                    }
                }
            }

            if (emptyOption)
            {
                // Every outcome that does not place an unlocker ends with the door marked stuck
                // and unlocked.
                d.locked = false;
                d.stuck = true;
            }
        }



        /// <summary>
        /// Picks a room for the key or lever of a locked door among the rooms reachable behind it.
        /// </summary>
        /// <param name="roomsOrderedByDepth">ordered lists of rooms - index 0 = depth 0, etc</param>
        /// <param name="criticalPath">critical path (from start to end) to compare candidates</param>
        /// <param name="excludeCriticalPath">a hard constraint by which all candidates will not be critical path elements</param>
        /// <param name="excludeMatchingRooms">a hard constraint by which all candidates will not satisfy expression</param>
        private RoomDD FindMostInterestingRoomForPlacingLockedDoorUnlocker(Random random, SortedDictionary<int,List<RoomDD>> roomsOrderedByDepth, List<RoomDD> criticalPath, bool excludeCriticalPath = false, Func<RoomDD,bool> excludeMatchingRooms = null, int maxDepth = int.MaxValue, string logPrefix = "Candidates")
        {
            // The last room of the trimmed path is the room just on the start side of the locked
            // door.
            RoomDD approachRoom = criticalPath.Last();
            // SortedDictionary values come in ascending depth, so Take(maxDepth) keeps the
            // shallowest depths. The candidates are flattened in depth order before sorting.
            List<RoomDD> candidates = roomsOrderedByDepth.Values.Take(Math.Min(roomsOrderedByDepth.Count, maxDepth)).Select(x => x.Where(y => (!excludeCriticalPath || !criticalPath.Contains(y)) ).ToList()).SelectMany(x => x).ToList();

            if (excludeMatchingRooms != null)
            {
                candidates = candidates.Where(x => !excludeMatchingRooms(x)).ToList();
            }

            candidates.Sort(new Comparison<RoomDD>((a, b) => {

                // Sort by emptiness of the rooms
                int result = RoomDD.CompareByEmptiness(a, b);
                if (result != 0) return result;

                // Sort by distance to the critical path, farther rooms first
                List<int> distances = new List<RoomDD> { a, b }.Select(x => criticalPath.Select(y => y.ShortestPathLength(x)).Min()).ToList();
                
                // Gives a negative result when a lies farther from the critical path, so farther
                // rooms sort first.
                result = distances[1] - distances[0];
                if (result != 0) return result;

                // Sort by longest distance from the approach room, this too attempts to encourage depth
                result = b.ShortestPathLength(approachRoom) - a.ShortestPathLength(approachRoom);
                if (result != 0) return result;

                // Final tiebreak on straight-line squared distance, farther rooms first, for rooms
                // with equal path lengths.
                return b.SquaredDistance(approachRoom) - a.SquaredDistance(approachRoom);
            }));

            if (Constants.DebugDungeonStructure) LogCandidates(candidates, logPrefix);

            RoomDD chosenRoom = utility.ChooseOneWeighted(random, candidates);
            if (Constants.DebugDungeonStructure)
            {
                if (chosenRoom != null)
                {
                    DLogger.Log(logPrefix + $": Winner is Room {chosenRoom.id} ({chosenRoom.x},{chosenRoom.y})");
                }
                else
                {
                    DLogger.Log(logPrefix + $": Winner is Room NULL");
                }
            }
            return chosenRoom;
        }

        private void LogCandidates(List<RoomDD> candidates, string tag)
        {
            DLogger.Log($"{tag}:\n" + string.Join("\n", candidates.Select(x => $"Room {x.id} ({x.x},{x.y})")), ProcessTag.DelveMap);
        }

        /// <summary>
        /// Queue entry for the breadth-first search pairing a room with its depth from the first
        /// room behind the door.
        /// </summary>
        private struct RoomDDNode
        {
            public RoomDD room;
            public int depth;

            public RoomDDNode(RoomDD _room, int _depth)
            {
                room = _room;
                depth = _depth;
            }
        }
    }
}
