using System;
using System.Linq;
using System.Collections.Generic;
using Defiance;
using UnityEngine;
using Random = System.Random;


namespace Archmage
{
    /// <summary>
    /// Builds dungeon levels one at a time: Generate each level first, then PlaceLockedDoorsAndKeys
    /// once its cards carry room models, then UpdatePatrolPlacement once every level exists.
    /// </summary>
    public class DungeonDelverStrategy
    {
        public Dungeon dungeon;
        public Lair lair;
        public DungeonArchitect[] levels;

        public List<String> availableKeyColors;

        public int patrolsToPlace;
        public int patrolsPlaced;

        /// <summary>
        /// Take a look at the total number of enemies per dungeon. We allot enemies on a sliding scale based on
        /// how deep into the dungeon we're going. This table supports one to seven levels deep. Values for numbers
        /// for those 7 levels should add up to 1, or 100%.
        /// </summary>
        private static readonly Dictionary<int, float[]> dungeonDepthPercentages = new Dictionary<int, float[]>
        {
            {1, new[] {1f}},
            {2, new[] {0.4f, 0.6f}},
            {3, new[] {0.2f, 0.3f, 0.5f}},
            {4, new[] {0.1f, 0.2f, 0.3f, 0.4f}},
            {5, new[] {0.1f, 0.1f, 0.2f, 0.3f, 0.3f}},
            {6, new[] {0.1f, 0.0f, 0.1f, 0.2f, 0.3f, 0.3f}},
            {7, new[] {0.1f, 0.1f, 0.0f, 0.1f, 0.2f, 0.2f, 0.3f}}
        };

        /// <summary>
        /// We keep track of all lever/door relationships. Before we place keys, we place the levers and doors.
        /// Because we want to guarantee that levers are hidden behind doors that can only be unlocked legitimately,
        /// this also makes it possible to ensure that levers aren't hidden behind inaccessible doors.
        /// </summary>
        private Dictionary<Lever, Tuple<DoorDD, RoomDD>>[] leversToDoorDDPerLevel;

        public DungeonDelverStrategy()
        {
        }

         /// <summary>
        /// Instantiate a DungeonDelver with the properties needed to build a Dungeon
        /// </summary>
        /// <param name="dungeon"></param>
        /// <param name="totalLevels"></param>
        public DungeonDelverStrategy(Dungeon dungeon, int totalLevels)
        {
            this.dungeon = dungeon;
            lair = dungeon.lair;
            levels = new DungeonArchitect[totalLevels];
            // One lever map per level, filled by PlaceLockedDoorsAndKeys, so the level count must
            // match levels.
            leversToDoorDDPerLevel = new Dictionary<Lever, Tuple<DoorDD, RoomDD>>[totalLevels];
            // Colors are drawn from this pool and removed as keys are hidden; the pool refills
            // only when it runs out.
            availableKeyColors = DungeonKey.GetKeyColors();
        }

        /// <summary>
        /// Generates a list of Cards for the level, each corresponding to a Room. Builds the
        /// DungeonArchitect's data structure to determine path. Connects the cards of adjacent rooms
        /// through their doors.
        ///
        /// NOTE: It's important to use the param-ed version of System.Random from Construct so that we get
        /// a deterministic Dungeon from the same seed.
        /// </summary>
        /// <param name="random"></param>
        /// <param name="currentLevel"></param>
        /// <returns></returns>
        public List<Card> Generate(Random random, int currentLevel)
        {
            var cards = new List<Card>();

            // Determine the amount of rooms to use as a base for the DungeonMapper's GenerateMap method.
            var roomCountMin = 3;
            var roomCountMax = 10;
            // Level 0 gets the most rooms and deeper levels fewer, so level 0 draws 12 to 15 rooms
            // and level 2 and below draw 3 or 4.
            if (currentLevel == 0)
            {
                roomCountMin = 12;
                roomCountMax = 15;
            } else if (currentLevel == 1) {
                roomCountMin = 6;
                roomCountMax = 8;
            } else if (currentLevel >= 2) {
                roomCountMin = 3;
                roomCountMax = 4;
            }
            
            // Storing the architect per level lets DetermineRoomType and PlaceLockedDoorsAndKeys
            // reach the same rooms later.
            var generator = new DungeonArchitect();
            generator.GenerateMap(random, roomCountMin, roomCountMax);
            levels[currentLevel] = generator;

            // Generate a card for each room.
            foreach (var roomDD in generator.rooms)
            {
                var cardType = DetermineRoomType(currentLevel, roomDD);
                var card = Card.Generate(cardType);

                // Bookkeeping
                card.dungeon = dungeon;
                card.dungeonLevel = currentLevel;
                card.x = roomDD.x;
                card.y = roomDD.y;
                // Stairways count as critical even if the architect did not flag them, because
                // every level must be crossed through them.
                card.onCriticalPath = roomDD.criticalPath || roomDD.start || roomDD.end ||
                    cardType == CardType.StairwayUp || cardType == CardType.StairwayDown;

                // Traps
                if (roomDD.trap)
                {
                    card.trapped = true;
                }

                // Goal
                if (roomDD.end) 
                {
                    card.goal = true;
                }

                // Prepare key for placement
                card.holdsKey = roomDD.key;

                // Prepare both real and fake levers for placement
                card.holdsLever = roomDD.lever;
                card.holdsLeverFake = roomDD.leverFake;

                cards.Add(card);
            }

            // Doors are connected in a second pass because the card on the far side of a door must
            // already exist.
            foreach (var roomDD in generator.rooms)
            {
                RequestDoorFeature(roomDD.doorEast, roomDD, cards);
                RequestDoorFeature(roomDD.doorWest, roomDD, cards);
                RequestDoorFeature(roomDD.doorNorth, roomDD, cards);
                RequestDoorFeature(roomDD.doorSouth, roomDD, cards);
            }

            return cards;
        }

        /// <summary>
        /// For a direction with a door, connect the cards of the rooms on both sides of it.
        /// </summary>
        /// <param name="doorDD"></param>
        /// <param name="roomDD"></param>
        /// <param name="cards"></param>
        private void RequestDoorFeature(DoorDD doorDD, RoomDD roomDD, List<Card> cards)
        {
            if (doorDD != null)
            {
                RoomDD otherRoomDD = null;
                // Determine the facing of the door relative to each room instead of assuming the one set in the RoomDD
                // is the facing for both rooms.
                var roomDDFacing = WallFacing.None;
                var otherRoomDDFacing = WallFacing.None;
                // A door stores a single travel direction from room1 to room2, so the room on the
                // room2 side faces the opposite way.
                if (roomDD == doorDD.room1)
                {
                    otherRoomDD = doorDD.room2;
                    roomDDFacing = doorDD.travelDirection;
                    otherRoomDDFacing = Card.OppositeFacing(doorDD.travelDirection);
                }
                else
                {
                    otherRoomDD = doorDD.room1;
                    roomDDFacing = Card.OppositeFacing(doorDD.travelDirection);
                    otherRoomDDFacing = doorDD.travelDirection;
                }

                // Cards are matched by grid position, which assumes no two rooms on a level share
                // x and y.
                var card = (from r in cards where r.x == roomDD.x && r.y == roomDD.y select r).FirstOrDefault();
                var otherCard = (from r in cards where r.x == otherRoomDD.x && r.y == otherRoomDD.y select r).FirstOrDefault();

                card.connectedRooms[roomDDFacing] = otherCard;
                otherCard.connectedRooms[otherRoomDDFacing] = card;
            }
        }

        /// <summary>
        /// Generation data structure determines what type of room is needed. This method maps DD properties to actual
        /// room types.
        ///
        /// An entrance to level 0 is just an entrance. An entrance to levels > 0 is a staircase up. An exit to the last
        /// level is just an exit. An exit to a level < last level is a staircase down.
        /// </summary>
        /// <param name="roomDD"></param>
        /// <returns></returns>
        private CardType DetermineRoomType(int currentLevel, RoomDD roomDD)
        {
            if (roomDD.start)
            {
                if (currentLevel == 0)
                {
                    return CardType.Entrance;
                }
                
                return CardType.StairwayUp;
            }

            if (roomDD.end)
            {
                // Only the last level's end is an exit, so levels.Length must equal the real level
                // count.
                if (currentLevel == levels.Length - 1)
                {
                    return CardType.Exit;
                }
                
                return CardType.StairwayDown;
            }

            return CardType.Room;
        }

        /// <summary>
        /// After rooms, connections, and doors are generated, lock the doors needed to lock.
        /// Configure them so that when the key is "found" later we can switch the door's lockState to Unlocked.
        /// Similarly, maintain references to real and fake levers in the appropriate data structure, so that
        /// we can flip them too when visited.
        /// </summary>
        /// <param name="random"></param>
        /// <param name="currentLevel"></param>
        public void PlaceLockedDoorsAndKeys(Random random, int currentLevel)
        {
            leversToDoorDDPerLevel[currentLevel] = new Dictionary<Lever, Tuple<DoorDD, RoomDD>>();
            
            var doorsAlreadyPlaced = new List<DoorDD>();
            foreach (var roomDD in levels[currentLevel].rooms)
            {
                // A door shared by two rooms shows up in both rooms' door lists, so this list
                // stops it being locked and given a key twice.
                var locked = roomDD.doors.Where(door => door.locked && !doorsAlreadyPlaced.Contains(door));
                foreach (var doorDD in locked)
                {
                    var card = dungeon.GetCardAtPosition(roomDD.x, roomDD.y, currentLevel);
                    // Get the correct wall facing for the door in question by room here
                    var doorDirection = doorDD.travelDirection;
                    // The facing is stored from room1's side, so it is flipped when this room is
                    // room2 to find the matching wall door.
                    if (roomDD.id == doorDD.room2.id)
                    {
                        doorDirection = roomDD.Opposite(doorDirection);
                    }

                    var doors = card.dungeonRoomModel.roomFeatures.Where(rf => rf is Door).Select(rf => rf as Door).ToList();
                    var door = doors.Find(d => d.facing == doorDirection);

                    if (door == null)
                    {
                        Debug.LogFormat("ERROR: couldn't find a locked door in room ({0},{1})", roomDD.x, roomDD.y);
                        continue;
                    }

                    // A door with a key location gets a key; otherwise a door with a lever
                    // location is sealed and given a lever.
                    if (doorDD.keyLocation != null)
                    {
                        // Lock the door
                        var doorSharedData = door.doorSharedData;
                        doorSharedData.SetDoorState(DoorStates.Locked);

                        // Hide the key in the appropriate room
                        var selectedRoom = dungeon.GetCardAtPosition(doorDD.keyLocation.x, doorDD.keyLocation.y, currentLevel);
                        // HideKey does not set holdsKey, so this check only passes if Generate
                        // marked the room as holding a key.
                        HideKey(random, selectedRoom, doorSharedData, currentLevel);
                        if (!selectedRoom.holdsKey)
                        {
                            DLogger.Error(835,
                                $"Expecting room {selectedRoom} to hold a key to door {doorDD} but it doesn't.",
                                ErrorSeverity.Error,
                                ProcessTag.Dungeon);
                        }
                    }
                    else if (doorDD.leverLocation != null) {
                        // Seal and connect the door
                        var doorSharedData = door.doorSharedData;
                        doorSharedData.SetDoorState(DoorStates.Sealed);

                        // Place the lever in the appropriate room
                        var selectedRoom = dungeon.GetCardAtPosition(doorDD.leverLocation.x, doorDD.leverLocation.y, currentLevel);
                        var lever = PlaceLever(selectedRoom, doorSharedData);

                        if (lever != null)
                        {
                            // Keep track of lever in data structure to verify no deadlocks later on
                            leversToDoorDDPerLevel[currentLevel][lever] = new Tuple<DoorDD, RoomDD>(doorDD, doorDD.room1);
                        }
                        else
                        {
                            DLogger.Error(0x006d, "Couldn't place lever. Made door stuck.", ErrorSeverity.Error, ProcessTag.Dungeon);
                            // Without a lever the sealed door could never open, so it falls back
                            // to Stuck and the room loses its lever flag.
                            selectedRoom.holdsLever = false;
                            doorDD.leverLocation = null;
                            doorSharedData.SetDoorState(DoorStates.Stuck);
                        }
                    }

                    // Added even when neither a key nor a lever was placed, so the shared door is
                    // not handled again from the other room.
                    doorsAlreadyPlaced.Add(doorDD);
                }

                // Handle Stuck doors
                foreach (var doorDD in roomDD.doors.Where(door => door.stuck))
                {
                    var card = dungeon.GetCardAtPosition(roomDD.x, roomDD.y, currentLevel);
                    // Get the correct wall facing for the door in question by room here
                    var doorDirection = doorDD.travelDirection;
                    if (roomDD.id == doorDD.room2.id)
                    {
                        doorDirection = roomDD.Opposite(doorDirection);
                    }

                    var doors = card.dungeonRoomModel.roomFeatures.Where(rf => rf is Door).Select(rf => rf as Door).ToList();
                    var door = doors.Find(d => d.facing == doorDirection);

                    if (door == null)
                    {
                        Debug.LogFormat("ERROR: couldn't find a stuck door in room ({0},{1})", roomDD.x, roomDD.y);
                        continue;
                    }

                    door.doorSharedData.SetDoorState(DoorStates.Stuck);
                }
            }
        }

        /// <summary>
        /// Reports whether all locked doors, keys, and levers on the level are passable.
        /// All levels are currently reported as passable.
        /// </summary>
        /// <param name="currentLevel"></param>
        public bool VerifyAllLockedDoorsArePassable(int currentLevel)
        {
            return true;
        }
        
        /// <summary>
        /// Hides a key in the respective room. Only one key per level may be hidden in a particular room.
        /// </summary>
        /// <param name="room"></param>
        public void HideKey(Random random, Card room, DoorSharedData door, int level)
        {
            Debug.Log("Dungeon room door id:" + door.id);
            // Each color is used once until the pool empties, so keys on the same level look
            // different until the pool refills.
            door.color = PickAKeyColor(random);
            door.keyRoom = room;
            var key = new DungeonKey(door, door.color, dungeon.name, level);
            // The key reward is critical because the locked door can only be opened with it.
            room.treasures.Add(new Reward(key) {isCritical = true});

            // An id of 0 means the key cannot be matched to its door once the dungeon is running.
            if (door.id == 0)
            {
                DLogger.Error(906,
                    $"We have hidden key {key} for door with ID 0 in room {room} (level {level}) of dungeon {dungeon}. This is indicative of the fact that the Door was not initialized properly. This will probably cause a dungeon softlock. Caveat Emptor!",
                    ErrorSeverity.Error,
                    ProcessTag.Dungeon);
            }
        }

        /// <summary>
        /// Pick a key color from the available pool. If the pool is empty, reset it.
        /// </summary>
        /// <returns></returns>
        private string PickAKeyColor(Random random)
        {
            if (availableKeyColors.Count <= 0)
            {
                availableKeyColors = DungeonKey.GetKeyColors();
            }

            return random.Take(availableKeyColors);
        }

        /// <summary>
        /// Places a working lever in the provided room.
        /// </summary>
        /// <param name="room"></param>
        /// <param name="door"></param>
        private Lever PlaceLever(Card room, DoorSharedData door)
        {
            // Only the first Lever already in the room's features is used, and no new lever is
            // created; null means the room has none.
            var lever = room.dungeonRoomModel.roomFeatures.Find(rf => rf is Lever) as Lever;
            if (lever != null)
            {
                lever.connectedDoor = door;
            }

            return lever;
        }

        /// <summary>
        /// Update patrol placement to accommodate new rooms
        /// </summary>
        /// <param name="random"></param>
        /// <param name="levelIndex"></param>
        public void UpdatePatrolPlacement(Random random, int levelIndex)
        {
            // Called per level, deepest first: GetPlacedPatrolCount counts the quota of every
            // deeper level toward patrolsPlaced.
            List<Card> cards = dungeon.dungeonLevels[levelIndex].cards;

            // Sum up the frequency at which we want monsters to appear in the dungeon.
            int totalPatrols = dungeon.lair.Population;

            // Clean the board first
            foreach (Card card in cards.Where(room => room.patrol != null))
            {
                card.patrol = null;

                if (card.roomEvent == RoomEvent.Attack)
                {
                    card.roomEvent = RoomEvent.None;
                }
            }

            // For now we'll start a counter at 0 to see roughly how many patrols we've placed.
            patrolsToPlace = GetPatrolCount(levelIndex, dungeon.dungeonLevels, totalPatrols);
            patrolsPlaced = GetPlacedPatrolCount(levelIndex, dungeon.dungeonLevels, totalPatrols);

            // Find the start and end rooms
            Card startRoom = cards.Find(room =>
                room.cardType == CardType.Entrance || room.cardType == CardType.StairwayUp);
            Card endRoom = cards.Find(room => room.goal);
            AStarNodeRoomCard goalNode = new AStarNodeRoomCard(null, null, 0.0f, endRoom);
            AStarNodeRoomCard startNode = new AStarNodeRoomCard(null, goalNode, 0.0f, startRoom);
            AStar astar = new AStar();
            // The path runs from the entrance or up stairway to the goal; its last node becomes
            // the boss room, and it caps the search at 1000.
            astar.FindPath(startNode, goalNode, 1000);
            
            var solutions = new List<Card>();
            foreach (AStarNodeRoomCard node in astar.Solution)
            {
                solutions.Add(node.room);
            }
            
            // With no path there is no boss room or critical path, so no patrols are placed on
            // this level.
            if (solutions.Count <= 0) {
                return;
            }
            
            var rationale = "Placing patrols:\n";
            
            // Place a patrol in the boss room
            Card bossRoom = solutions[solutions.Count - 1];
            if (patrolsToPlace > 0)
            {
                // About 90% of the time the boss guards the goal room; the rest is placed in an
                // empty room on a random level (last level) or on this level.
                if (random.d100() <= 90)
                {
                    // place boss room
                    PlacePatrolIn(bossRoom, lair.race.GetBossPatrolBudget());
                    rationale += $"Placed boss room at {bossRoom}\n";
                }
                else if (levelIndex == dungeon.dungeonLevels.Count - 1) // place boss elsewhere
                {
                    // Put the boss somewhere that's still empty
                    DungeonLevel bossLevel = random.ChooseOne(dungeon.dungeonLevels);
                    Card otherRoom = random.ChooseOne(bossLevel.cards.Where(x => x.Empty()).ToList());
                    PlacePatrolIn(otherRoom, lair.race.GetBossPatrolBudget());
                    rationale += $"Placed chieftain elsewhere ({otherRoom})\n";
                }
                else // place boss elsewhere
                {
                    // pick one to switch
                    Card otherRoom = random.ChooseOne(cards.Where(x => x.Empty()).ToList());
                    PlacePatrolIn(otherRoom, lair.race.GetBossPatrolBudget());
                    rationale += $"Placed chieftain elsewhere ({otherRoom})\n";
                }
            }

            // Place a patrol in or close to the key room
            if (patrolsToPlace > 0)
            {
                var unguardedKeyRooms = cards.Where(room => (room.HasKey() || room.HasLever()) && room.patrol == null).ToList();
                foreach (Card card in unguardedKeyRooms)
                {
                    if (patrolsToPlace <= 0)
                    {
                        break;
                    }

                    AStar aStar = new AStar();
                    AStarNodeRoomCard goalNode2 = new AStarNodeRoomCard(null, null, 0.0f, card);
                    AStarNodeRoomCard startNode2 = new AStarNodeRoomCard(null, goalNode2, 0.0f, startRoom);
                    aStar.FindPath(startNode2, goalNode2, 1000);

                    // find if possible to put guard in key room
                    if (aStar.Solution.Count > 2)
                    {
                        // The room just before the key room
                        Card keyRoom = ((AStarNodeRoomCard) aStar.Solution[aStar.Solution.Count - 2]).room;

                        // The guard goes inside the key room if the room before it is the start or
                        // is already guarded.
                        if (keyRoom.id == startRoom.id || keyRoom.patrol != null)
                        {
                            rationale += $"Placed key defender in key room ({card})\n";
                            keyRoom = card;
                        }
                        else
                        {
                            rationale += $"Placed key defender outside key room ({keyRoom})\n";
                        }
                        
                        PlacePatrolIn(keyRoom, lair.race.GetDungeonPatrolBudget());
                    }
                }
            }

            // Little bonus patrols on roughly every third empty node in the critical path.
            if (patrolsToPlace > 0)
            {
                foreach (Card card in solutions)
                {
                    if (patrolsToPlace <= 0)
                    {
                        break;
                    }

                    // A d10 roll of 8 or more is about a 30% chance per empty path room.
                    if (card.Empty() && random.d10() >= 8)
                    {
                        PlacePatrolIn(card, lair.race.GetDungeonPatrolBudget());
                        rationale += $"Placed patrol along critical path in ({card})\n";
                    }
                }
            }

            // Place patrols randomly in remaining rooms.
            if (patrolsToPlace > 0)
            {
                // The count is fixed at loop start; PlacePatrolIn lowers patrolsToPlace, and each
                // pass picks a new empty room.
                for (var i = patrolsToPlace; i > 0; i--)
                {
                    Card card = random.ChooseOne(cards.Where(x => x.Empty()).ToList());
                    PlacePatrolIn(card, lair.race.GetDungeonPatrolBudget());
                    rationale += $"Placed patrol randomly in ({card})\n";
                }
            }
            
            // Display debugging information.
            if (Constants.DevMode)
            {
                LoggerEx.Log(rationale);
            }
        }
        
        private void PlacePatrolIn(Card room, int budget)
        {
            // Placement stops once patrolsPlaced reaches the lair population, which keeps the
            // total across levels within that population.
            if (patrolsPlaced >= 0 && patrolsPlaced < dungeon.lair.Population)
            {
                if (room == null)
                {
                    DLogger.Error(0x006e, "No room to place patrols in", ErrorSeverity.Error, ProcessTag.Dungeon);
                    return;
                }

                var patrol = new Patrol(lair, dungeon.lair);
                patrol.budget = budget;

                room.patrol = patrol;
                room.roomEvent = RoomEvent.Attack;

                patrolsPlaced += 1;
                patrolsToPlace -= 1;
            }
            else
            {
                UnityEngine.Debug.Log("Something failed miserably");
            }
        }

        /// <summary>
        /// Gives a level its share of the lair population from the depth table, clamped to what the
        /// race allows for this room count.
        /// </summary>
        private int GetPatrolCount(
            int currentLayer,
            List<DungeonLevel> dungeonLevels,
            int totalPatrols
        ) {
            int levelCount = dungeonLevels.Count;
            int roomCount = dungeonLevels[currentLayer].cards.Count;

            // The table only has rows for 1 to 7 levels, so more levels would fail the lookup.
            float percentage = dungeonDepthPercentages[levelCount][currentLayer];
            int patrols = (int)Math.Round(totalPatrols * percentage);

            // If it's the bottom layer, place the rest of the patrols here.
            if (currentLayer == levelCount - 1 && currentLayer > 0)
            {
                var total = 0;
                for (var i = 0; i < levelCount - 1; i++)
                {
                    percentage = dungeonDepthPercentages[levelCount][i];
                    total += (int)Math.Round(totalPatrols * percentage);
                }

                patrols = totalPatrols - total;
            }

            // The clamp runs after the remainder step, so totals across levels may not add up to
            // the population.
            int minPatrols = (int) (roomCount * dungeon.lair.race.minPatrolsPerDungeonRooms);
            int maxPatrols = (int) (roomCount * dungeon.lair.race.maxPatrolsPerDungeonRooms);

            if (patrols < minPatrols)
            {
                patrols = minPatrols;
            }

            if (patrols > maxPatrols)
            {
                patrols = maxPatrols;
            }

            return patrols;
        }

        /// <summary>
        /// Sums the quotas of all levels deeper than currentLayer; the current level and those
        /// above are not counted.
        /// </summary>
        private int GetPlacedPatrolCount(
            int currentLayer,
            List<DungeonLevel> levels,
            int totalPatrols
        ) {
            int levelCount = levels.Count;
            int patrols = 0;

            for (int i = levelCount - 1; i > currentLayer; i--)
            {
                patrols += GetPatrolCount(
                        i,
                        levels,
                        totalPatrols);
            }

            return patrols;
        }
    }
}
