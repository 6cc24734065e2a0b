using System;
using System.Linq;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using Archmage;
using Archmage.Combat;                          // for Spell and Battles
using SquirrelNoise5;
using System.Text;
using Archmage.DungeonRaces;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Archmage
{

   /// Controls generation and navigation of a procedural dungeon. 
   /// Defines all game methods that can take place within the dungeon.
   [Serializable]
   public class Dungeon
   {
      /// Getter for the current dungeon level that the player is standing on.
      public List<Card> CurrentDungeonLevel 
      { 
         // Throws if currentLevelIndex is outside dungeonLevels, which is the case before any
         // level has been generated.
         get 
         {
            // Returns the live list, not a copy, so changes made by callers alter the level
            // itself.
            return dungeonLevels[currentLevelIndex].cards;
         } 
      }

      public int id;
      public string name;
      public bool known;
      public int x;
      public int y;
      public bool alreadyEntered;
      public int currentFoundRegularLootValueInGold;
      [SerializeField]
      private int patrolsHereLastTime;
      [SerializeField]
      private WorldDate lastTime;
      public bool dungeonMapUsed;

      // GENERATED DATA SAVED TO FILE
      
      public List<String> exploredRoomsData = new List<string>();
      public List<String> litRoomsData = new List<string>();
      public List<String> rewardRoomsData = new List<String>();
      public List<String> doorsData = new List<String>();
      public List<String> leversData = new List<String>();
      
      // GENERATOR SETTINGS

      /// <summary>
      /// The likelihood item rewards will be rare versus regular items. 
      /// i.e. The chance for rare items is rareItemLootChance / 100.
      /// </summary>
      public int rareItemLootChance = 1;

      /// <summary> 
      /// Not serialized because it is re-generated each time the play enters the dungeon.
      /// </summary>
      [NonSerialized]
      public List<Card> hostageLocations = new List<Card>();

      /// <summary>
      /// A list of contents at each procedurally generated treasure room location. 
      /// The treasures are arranged randomly along the critical path with no repeats. 
      /// If there are more rewards than there are locations to put them, the treasures will repeat.
      /// Not serialized because it is re-generated each time the play enters the dungeon.
      /// </summary>
      [NonSerialized]
      public List<Reward> treasures = new List<Reward>();
      [NonSerialized]
      public int exploredRooms;
      [NonSerialized]
      public int exploredRoomsOnCriticalPath;

      [NonSerialized]
      public Card currentCard = null;
      [NonSerialized]
      public Card previousCard = null;
      [NonSerialized]
      public int currentLevelIndex;
      [NonSerialized]
      private float dungeonTime = 12;
      [NonSerialized]
      public string nextAction = null;
      [NonSerialized]
      public RoomFeature currentRoomFeature;
      [NonSerialized]
      public int minimumRegularLootValueInGold;
      [NonSerialized]
      public int totalRooms;
      [NonSerialized]
      public int totalRoomsOnCriticalPath;
      [NonSerialized]
      public Lair lair;
      [NonSerialized]
      public bool alreadyGenerated = false;
      [NonSerialized]
      public bool playerIsInDungeon = false;
      [NonSerialized]
      public bool playerUnderWater = false;
      [NonSerialized]
      private int underWaterPoints = 0;
      [NonSerialized]
      private int maxUnderWaterPoints = 0;
      [NonSerialized]
      public int playersActionPoints = 0;
      [NonSerialized]
      private int playerMaxActionPoints = 0;
      /// <summary>
      // Should the player require a light to see? Or are the room's torches always lit?
      /// </summary>
      [NonSerialized]
      public bool requiresLight = true;
      [NonSerialized]
      private DungeonPurpose thisDungeonsPurpose;

      [NonSerialized]
      private static readonly List<string> nameChamberList = new List<string>{"Cavern", "Caverns", "Hall", "Halls", "Tunnels", "Dungeon", "Warrens", "Tomb", "Crypt", "Vault", "Den", "Chamber", "Fort", "Ruin", "Ruins", "Keep", "Outpost"};
      [NonSerialized]
      private static readonly List<string> nameLostChamberList = new List<string>{"Deserted", "Southern", "Northern", "Eastern", "Western", "Forgotten", "Secret", "Lost", "Forsaken", "Hidden", "Decayed", "Mysterious", "Royal", "Cursed", "Secluded", "Isolated", "Lonely", "Unseen", "Unknown", "Buried", "Concealed", "Disguised"};

      [NonSerialized]
      public MaterialPalette materialPalette;
      [NonSerialized]
      public int currentDungeonMapIndex;
      [NonSerialized]
      private DungeonDelverStrategy dungeonLayoutGenerator;
      [NonSerialized]
      private GameObject dungeonCamera;
      [NonSerialized]
      private GameObject playerLightSpell;
      [NonSerialized]
      private GameObject playerLightTorch;
      [NonSerialized]
      private GameObject entranceLight;
      /// <summary>
      /// All the dungeon levels in this dungeon.
      /// Not serialized because it is re-generated each time the play enters the dungeon.
      /// </summary>
      [NonSerialized]
      public List<DungeonLevel> dungeonLevels = new List<DungeonLevel>(); 
      [NonSerialized]
      public List<Tuple<Reward, Card, RoomFeatureDungeon>> itemPlacement = new List<Tuple<Reward, Card, RoomFeatureDungeon>>();

      [ForSerializationOnly]
      private Dungeon(){ 
      }

      public static Dungeon NewDungeon()
      {
         var ret = new Dungeon();
         Dungeons.AddNewDungeon(ret); 
         ret.Setup();

         return ret;
      }

      // Hook up all the listeners and things we need to start a dungeon.
      public void Setup() 
      {
         if (ApplicationMaster.isLoading)
            return;
      
         // hook the mode toggling method up to our message event
         Messenger.AddListener(Events.TurnOffDungeonRoomLights, TurnOffTorches);
         ApplicationMaster.Instance.OnCloseSession += OnCloseSession;
      }

      public string GetDisplayName()
      {
         return name;
      }

      void OnCloseSession()
      {
         Messenger.RemoveListener(Events.TurnOffDungeonRoomLights, TurnOffTorches);
         ApplicationMaster.Instance.OnCloseSession -= OnCloseSession;
      }

      public void EnterFirstTime()
      {
         if (Constants.DebugDungeonStructure)
         {
            DungeonDebug.DumpDungeonStructure(this);
         }

         foreach(Character hostage in lair.prisoners)
         {
            AddHostage(hostage);
         }

         totalRooms = dungeonLevels.SelectMany((dl) => { return dl.cards; }).Count();
         totalRoomsOnCriticalPath = dungeonLevels.SelectMany((dl) => { return dl.cards.Where((a) => { return a.onCriticalPath; }); }).Count();
      }
      /// <summary>
      /// It's a little quick and dirty, but the data is there. From the data structures, we can serialize it
      /// into a string that is formatted correctly for viewing in the Unity inspector. If we don't, it sort of
      /// hard (a.k.a. nearly impossible) to know the structure of the dungeon. We can't see what doors are connected
      /// and how all the cards are laid out.
      /// </summary>
      /// <returns>Returns a string approximation of the current structure of the dungeon.</returns>
      private string DungeonStructureAsDebugString()
      {
         StringBuilder ret = new StringBuilder();

         foreach (var level in dungeonLevels)
         {
            // It's nonsense to put a new line before the first line we write.
            // If level > 0, we append the new line that will go
            // at the end of the last level.
            if (level.level > 0)
            {
               ret.Append("\n");
            }
            ret.Append(String.Format("Level {0}\n", level.level));

            // Order the cards by position so we will know which ones to write first.
            var rows = new List<List<DungeonStructureDrawNode>>();
            var cards = level.cards.ToList();
            cards.Sort((a, b) => a.y == b.y ? a.x - b.x: a.y - b.y);

            // Get the ranges for the cards in the dungeon on the level we are printing.
            // We must know how long the longest row will be so we can pad it all to the
            // same width.
            var xRange = cards.Select(c => c.x);
            var yRange = cards.Select(c => c.y);
            int x_min = xRange.Min();
            int x_max = xRange.Max();
            int y_min = yRange.Min();
            int y_max = yRange.Max();

            // Iterate over all the positions in rows and columns
            int i = 0;
            for (int j=y_min; j <= y_max; j++)
            {
               rows.Add(new List<DungeonStructureDrawNode>());
               var row = rows[j-y_min];
               for (int k=x_min; k <= x_max; k++)
               {
                  // This iterator operation depends on the cards being sorted by position.
                  // If they aren't, it could result in skipped cards, duplicates, and cards 
                  // that shouldn't be there actually getting printed.
                  Card card = i < cards.Count ? cards[i] : null; 

                  // Markup the current position in the structure for printing.
                  bool thenextOneIsRealProper = card != null && card.x == k && card.y == j;
                  var startingPoint = new DungeonStructureDrawNode {
                     x = k,
                     y = j,
                     room = thenextOneIsRealProper ? card : null,
                     blank = card == null,
                     edge = null
                  };
                  row.Add(startingPoint); // Report (set markup data) at the current structure position.

                  // Advance the iterator if there is/should be a card in this position.
                  if (thenextOneIsRealProper) i++;
               }
            }

            // Print the rows we generated. Each row is printed on its own line, and any node
            // is padded out to the maximum length of any card name we know about.
            for(int k=0; k < rows.Count; k++)
            {
               var currentRow = rows[k];
               if (k > 0) ret.Append("\n");
               foreach (var cell in currentRow)
               {
                  ret.Append(cell.ToString());
               }
            }
            ret.Append("\n");
         }

         return ret.ToString();
      }

      /// Draw node for a horizontal or vertical line in the dungeon. Features
      /// of door nodes are indicated somehow.
      class DungeonStructureDrawEdge
      {
         public bool vertical;
         public bool locked;
         public bool sealedd;
         public bool stuck;

         public override string ToString()
         {
            if (vertical)
            {
               if (locked) return "L";
               if (sealedd) return "S";
               if (stuck) return "X";
               return "|";
            }
            else
            {
               if (locked) return "--L--";
               if (sealedd) return "--S--";
               if (stuck) return "--X--";
               return "-----";
            }
         }
      }

      /// Draw node for a generated level of the dungeon. May contain edges and
      /// a card.
      class DungeonStructureDrawNode
      {
         public static int maxWidthNode = 30; // -(010,010)(BurialChamber)-

         public int x;
         public int y;
         public Card room;
         public bool blank;
         public DungeonStructureDrawEdge edge;

         public override string ToString()
         {
            StringBuilder sb = new StringBuilder();
            int pad = maxWidthNode;
            if (edge != null)
            {
               pad = edge.vertical ? pad : 0;
               sb.Append(edge.ToString());
            }
            else
            {
               sb.Append("(" + x.ToString().PadLeft(3) + "," + y.ToString().PadLeft(3) + ")");

               if (room != null)
               {
                  if (room.holdsKey) sb.Append("(KEY)");
                  if (room.holdsLever) sb.Append("(LVR)");
                  if (room.holdsLeverFake) sb.Append("(FLV)");
                  sb.Append(String.Format("{0}", room.roomType));
               }
               else if (blank)
               {
                  sb.Append("");
               }
            }
            return sb.ToString().PadRight(pad);
         }

      }

      /// <summary>
      /// Generates the details of a dungeon.
      /// </summary>
      public void GenerateRooms()
      {
         // The seed is built only from id and map coordinates, so the same dungeon always
         // regenerates the same layout. Because of this the saved progress lists can be replayed
         // onto freshly generated rooms.
         string seed = string.Format("{0}:{1}:{2}", id, x, y);

         DLogger.Log("Generating dungeon seed: " + seed + " dungeon: " + name, ProcessTag.ProcGen);
         // Every generation step draws from this one stream in a fixed order. Adding, removing or
         // reordering a random call changes every later room, and then saved room ids no longer
         // line up with the rooms they were recorded for.
         var random = new SquirrelNoise5.RandomSquirrelNoise(seed);

         CreateDungeonStructure(random);

         // This is set only after the whole structure exists, so a throw partway through leaves
         // the dungeon marked as not generated.
         alreadyGenerated = true;
      }

      /// Perform all the steps the dungeon requires when the player arrives and
      /// begins to explore.
      public void OnPlayerVisitInternal(System.Random random)
      {
         // This runs before generation, so anything that reads Dungeons.CurrentDungeon during
         // generation already sees this dungeon.
         Dungeons.CurrentDungeon = this;

         bool freshlyGenerated = !alreadyGenerated;
         if (!alreadyGenerated)
         {
            GenerateRooms();
         }
         if (!alreadyEntered || totalRooms == 0)
         {
            EnterFirstTime();
         }
         else if (Constants.DebugDungeonStructure)
         {
            DungeonDebug.DumpDungeonStructure(this);
         }

         // Entry always starts at (0,0) on level 0, which requires the generator to place a card
         // there. currentLevelIndex is not reset here.
         currentCard = GetCardAtPosition(0, 0, 0);
         currentCard.Explore();

         CleanUpPotentialProblems(random);

         // Saved lit rooms, explored rooms, doors and levers are reapplied only when the rooms
         // were just rebuilt, because the rooms themselves are rebuilt rather than stored.
         if (freshlyGenerated)
         {
            AfterProcGenChanges();
         }

         var dungeonName = lair.GetType();
         int levels = dungeonLevels.Count;
         string purpose = thisDungeonsPurpose.ToString();
         DLogger.Log($"Entering dungeon of type {dungeonName} and race {lair.race.type}. This Dungeon has {levels} levels, and its purpose was {purpose}.", ProcessTag.ProcGen);
         
         // monster patrols might have grown or shrunk
         UpdatePatrolPlacement(random);

         // the player is able to clear their thoughts as they enter the dungeon.
         Game.Instance.player.ClearStress();

         playerIsInDungeon = true;
         // This is set last, so UpdatePatrolPlacement above still sees the first-visit state and
         // always places patrols on the first entry.
         alreadyEntered = true;
      }

      public void EnterDungeonDirectly(int _x, int _y, int _level)
      {
         // Unlike OnPlayerVisitInternal, this skips EnterFirstTime, so no hostages are added and
         // the room totals are not computed.
         if (!alreadyGenerated)
         {
            GenerateRooms();
            AfterProcGenChanges();
         }

         currentCard = GetCardAtPosition(_x, _y, _level);
         currentCard.Explore();
         // This is set after GetCardAtPosition, which takes the level explicitly, so the order
         // here does not affect which card is found.
         currentLevelIndex = _level;

         playerIsInDungeon = true;
         alreadyEntered = true;
      }

      /// Accurately characterize the "hypothetical" dungeon without a player
      /// present. Requires the same seed as when the player was present.
      public void GenerateDataWithoutEntering()
      {
         // Saved changes are applied only together with a fresh generation, so repeated calls (for
         // example from tooltips) do no extra work.
         if (!alreadyGenerated)
         {
            GenerateRooms();
            AfterProcGenChanges();
         }
      }

      private void CleanUpPotentialProblems(System.Random random)
      {
      }

      /// <summary>
      /// Call this function after the procGen is finished (once) to make desired changes
      /// Restore levers, doors, etc to the state the player left them in
      /// </summary>
      public void AfterProcGenChanges()
      {
         // This must run exactly once on freshly generated rooms. Each lever's ProcGenTrigger
         // fires again on every call, so running it twice would toggle the levers twice.
         foreach (var level in dungeonLevels)
         {
            foreach (var room in level.cards)
            {
               string uniqueRoomId = room.DungeonUniqueId;
               // Matching is by string equality against DungeonUniqueId. A duplicate entry in the
               // list just lights the room again.
               foreach (var id in litRoomsData)
               {
                  if (id == uniqueRoomId)
                  {
                     room.SetTorchesAreLit(true);
                  }
               }
               foreach (var id in exploredRoomsData)
               {
                  if (id == uniqueRoomId)
                  {
                     room.Explore();
                  }
               }
               var doors = from item in room.dungeonRoomModel.roomFeatures
                  where item is Door
                  select (Door)item;

               // Only north and east doors are counted. Each shared door is presumably reached
               // from both of its rooms, so counting one side stores each door once. The index db
               // must match the one produced in StoreDifficultProcGenChanges for the same room.
               int db = 0;
               foreach (Door door in doors)
               {
                  // The id is the room id plus the door's position among the north and east doors,
                  // for example "room:0" and "room:1". The id therefore depends on the order of
                  // roomFeatures staying stable across generations.
                  if (door.facing == WallFacing.North || door.facing == WallFacing.East)
                  {
                     string doorId = uniqueRoomId + ":" + db;
                     if (doorsData.Contains(doorId))
                     {
                        var sharedDoorData = door.doorSharedData;
                        sharedDoorData.SetDoorState(DoorStates.Open);
                     }
                     db++;
                  }
               }

               var levers = from item in room.dungeonRoomModel.roomFeatures
                  where item is Lever
                  select (Lever)item;

               int lb = 0;
               foreach (Lever lever in levers)
               {
                  // The lever id counts every lever in the room, unlike doors, which count only
                  // north and east ones.
                  string leverId = uniqueRoomId + ":" + lb;
                  if (leversData.Contains(leverId))
                  {
                     lever.ProcGenTrigger();
                  }
                  lb++;
               }

               // patrolPositions and patrols are parallel lists, so the index found in one selects
               // the matching entry in the other.
               var patrolIndex = lair.patrolPositions.IndexOf(uniqueRoomId);
               if (patrolIndex >= 0)
               {
                  room.patrol = lair.patrols[patrolIndex];
                  room.roomEvent = RoomEvent.Attack;
               }
            }
         }
      }

      /// Restore room searchable or interactable state that applies when the
      /// player enters the room.
      public void AfterRoomProcGenChanges()
      {
         // Throws if currentCard is null, so this must only be called after a room has been
         // entered.
         var room = currentCard;
         
         string uuid = room.DungeonUniqueId;
         var searchables = room.dungeonRoomModel.searchables;
         // sb must be counted the same way as in Search, which records uuid + ":" + index over the
         // same searchables list.
         int sb = 0;
         foreach (RoomFeatureDungeon searchable in searchables)
         {
            if (rewardRoomsData.Contains(uuid + ":" + sb))
            {
               searchable.hasBeenSearched = true;
               searchable.clickDescription = null;
               // The list is replaced rather than cleared, so any other reference to the old list
               // still holds the items.
               searchable.items = new List<Reward>();
            }
            sb++;
         }
      }

      /// Utility function for dungeon generating - performed prior to
      /// dungeon generation - should be matched with an Add or Remove Patrol
      /// task in dungeon prior to regeneration.
      private void UpdatePatrolPlacement(System.Random random)
      {
         // A null lair means patrols are never placed or updated, and lastTime is not recorded.
         if (lair != null)
         {
            float days = 0f;
            bool populationHasChanged = false;
            if (alreadyEntered)
            {
               // On the first visit days stays 0, because lastTime has no meaningful value yet.
               days = (Game.Instance.Now - lastTime).InDays;
               populationHasChanged = lair.Population > patrolsHereLastTime;
            }
            // Patrols are placed again on the first visit, when the lair's population has grown,
            // or when more than 7 days have passed. Shrinking alone inside 7 days keeps the old
            // placement.
            if (!alreadyEntered || populationHasChanged || days > 7)
            {
               DungeonDelverStrategy dds = new DungeonDelverStrategy(this, dungeonLevels.Count());
               // Levels are processed from the deepest up to level 0, and this order decides how
               // the random draws are split between levels.
               for (int i = dungeonLevels.Count-1; i >= 0; i--)
               {
                  dds.UpdatePatrolPlacement(random, i);
               }
            }
            patrolsHereLastTime = lair.Population;
            lastTime = Game.Instance.Now;
         }
      }
      
      /// Quick accessor of the location up the chain from this dungeon regarding
      /// the discovered nature of the dungeon.
      private Location GetTopLevelLocation()
      {
         return lair.ParentLocation;
      }

      /// Mark this dungeon as discovered contextually.
      public void Discover()
      {
         known = true;
         // This dereferences lair before the null check below, so a null lair throws here rather
         // than reaching the logged error.
         Location topLocation = GetTopLevelLocation();
         if (lair == null)
         {
            DLogger.Error(343, "lair was null. Will not discover it. May lead to unexpected behavior.", ProcessTag.Locations);
         }
         else
         {
            if (lair.ParentLocation == null)
            {
               DLogger.Error(344, "ParentLocation was null. Will not discover it. May lead to unexpected behavior.", ProcessTag.Locations);
            }
            else
            {
               lair.ParentLocation.Discover();
            }
         }
         // topLocation is the same object as lair.ParentLocation, so after the branch above it is
         // discovered a second time. It also throws if ParentLocation was null.
         topLocation.Discover();
      }

      /// Setup the dungeon structure at the beginning of procedural generation.
      public void Create(System.Random random, Lair _lair)
      {
         lair = _lair;
         name = lair.name;
         // The value is weighted between 100 and 500 by the third argument, whose meaning is set
         // by utility.RandomRangeWeighted.
         minimumRegularLootValueInGold = utility.RandomRangeWeighted(random, 100, 500, 50);
         
         // The dungeon map is always the first treasure, and it is flagged critical by
         // AddTreasure.
         AddTreasure(new DungeonMap(this));
      }

      virtual protected void CreateDungeonStructure(System.Random random)
      {
         // Usually 2 or 3 levels; a 1 on a d10 (a 10% chance) forces a single level instead.
         int levels = utility.RandomRangeWeighted(random, 2, 3);
         if (utility.d10(random) == 1)
         {
            levels = 1;
         }
         
         // The generator is kept in a field because the locked door and key pass further down uses
         // the same instance.
         dungeonLayoutGenerator = new DungeonDelverStrategy(this, levels);

         for (int i = 0; i < levels; i++)
         {
            var level = new DungeonLevel
            {
               level = i,
               cards = dungeonLayoutGenerator.Generate(random, i),
            };
            dungeonLevels.Add(level);
         }

         // Room types must be assigned before building the room models, because DungeonRoom.Create
         // reads card.roomType, which SetAllRoomTypes fills in.
         GenerateDungeonRoomTypes(random);

         var dunGen = UnityEngine.ScriptableObject.CreateInstance<DunGen>();
         // Both races are fixed here, whatever the lair's race is.
         var raceType = DungeonRaceType.Human;
         var raceType2 = DungeonRaceType.Goblin;
         
         var raceA = DungeonRaces.DungeonRaceManager.GetRace(raceType);
         var raceB = DungeonRaces.DungeonRaceManager.GetRace(raceType2);

         materialPalette = new MaterialPalette();
         // The palette must be refined before any room is generated, since it consumes draws from
         // the same random stream.
         materialPalette.RefinePalette(random);

         for (int i = 0; i < levels; i++)
         {
            foreach (var card in dungeonLevels[i].cards)
            {
               var room = DungeonRoom.Create(random, card.roomType);

               // north rooms are extra, they require a large x size
               if ((room is Entrance) || (room is StairwayUp) || (room is StairwayDown))
               {
                  // Entrance and stair rooms with a north opening get a width of 10 to 15,
                  // overriding the room's own minimum and maximum.
                  if (card.IsAllowedDirection(WallFacing.North))
                  {
                     room.xMin = 10;
                     room.xMax = 15;
                  }
               }
               
               card.sizeWidth = utility.RandomRange(random, room.xMin, room.xMax);
               card.sizeHeight = utility.RandomRange(random, room.yMin, room.yMax);
               card.sizeLength = utility.RandomRange(random, room.zMin, room.zMax);

               card.dungeonRoomModel = dunGen.GenerateRoom(random, room, raceA, raceB, card.sizeWidth, card.sizeHeight, card.sizeLength, card, this, i);

               // The fallback order is: try again without columns, then try again at maximum size,
               // then log and keep the failing model. Each retry draws more random numbers, so
               // later rooms depend on how many retries happened.
               if (!card.dungeonRoomModel.HasAllDoors(card))
               {
                  Player.Log("ERROR: Removing the columns from " + card);
                  room.chanceOfColumns = 0;
                  card.dungeonRoomModel = dunGen.GenerateRoom(random, room, raceA, raceB, card.sizeWidth, card.sizeHeight, card.sizeLength, card, this, i);

                  if (!card.dungeonRoomModel.HasAllDoors(card))
                  {
                     Player.Log("ERROR: Increasing the size of " + card);
                     card.sizeWidth = room.xMax;
                     card.sizeHeight = room.yMax;
                     card.sizeLength = room.zMax;
                     card.dungeonRoomModel = dunGen.GenerateRoom(random, room, raceA, raceB, card.sizeWidth, card.sizeHeight, card.sizeLength, card, this, i);

                     if (!card.dungeonRoomModel.HasAllDoors(card))
                     {
                        Player.Log("ERROR: We've tried it all. Still failing.");
                     }
                  }
               }

               // if it's trapped, pick a random door and mark it as trapped
               if (card.trapped)
               {
                  // Throws or fails inside ChooseOne if a trapped room model has no doors.
                  var doors = card.dungeonRoomModel.roomFeatures.OfType<Door>().ToList();
                  var door = utility.ChooseOne(random, doors);
                  door.doorSharedData.isTrapped = true;
               }
            }
         }

         // Place locked doors and put a key over on a critical path side of the door.
         // There is a matching method below that tests for reachability.
         for (int i = 0; i < levels; i++)
         {
            dungeonLayoutGenerator.PlaceLockedDoorsAndKeys(random, i);

            if (!dungeonLayoutGenerator.VerifyAllLockedDoorsArePassable(i))
            {
               DLogger.Error(847, string.Format("Dungeon {0} floor {1} failed the test for passable locked doors. This dungeon should be regenerated.", name, i), ErrorSeverity.Exception, ProcessTag.ProcGen);
            }
            // The same check is repeated with a different error code; it gives the same answer
            // because nothing changes in between.
            if (!dungeonLayoutGenerator.VerifyAllLockedDoorsArePassable(i))
            {
               DLogger.Error(828, string.Format("Dungeon {0} floor {1} failed the test for passable locked doors. This dungeon should be regenerated.", name, i), ErrorSeverity.Exception, ProcessTag.ProcGen);
            }
         }

         // Only an Exit room on the last level receives the final reward. If there is no Exit, no
         // final reward is placed.
         var treasureCard = dungeonLevels.Last().cards.Where(c => c.roomType == RoomTypeDungeon.Exit).FirstOrDefault();
         if (treasureCard != null)
         {
            // Picks one of four rewards. The weapon and armor draw their level, 1 to 50, from the
            // same random stream.
            treasureCard.treasures.Add(utility.Choose(
               random, 
               new Reward(TreasureMaster.QuestRewardLarge(random)), 
               new Reward(Book.BookFactory(random)), 
               new Reward(Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 50), false)),
               new Reward(Armor.CreateArmorRandom(random, utility.RandomRange(random, 1, 50)))
            ));
         }
      }

      /// <summary>
      /// Generates the DungeonRoom object list that specify the architectural design of the dungeon on each dungeon level. 
      /// Picks a dungeon pupose based on two sets of dungeon roomTheme lists. Special rooms are distributed across the dungeon in this function.
      /// Must be called only after DungeonGenerators have created cards in the allowedDoorsDirection list.
      /// This function has four parts: Select the type of dungeon, generate a list of RoomThemes, Place RoomThemes and Halls in the dungeon level, Set special RoomType
      /// </summary>
      private void GenerateDungeonRoomTypes(System.Random random)
      {  
         DungeonPurposeManager dungeonPurposeManager = new DungeonPurposeManager();
         // The purpose is drawn first, so it consumes the first random value in room typing.
         thisDungeonsPurpose = utility.Choose(random, DungeonPurpose.PlaceTolive, DungeonPurpose.PlaceToLiveFancy, DungeonPurpose.MilitaryOutpost, DungeonPurpose.SecretLibrary, DungeonPurpose.VaultForSomethingEvil, DungeonPurpose.VaultForSomethingValuable);
         dungeonPurposeManager.GenerateRoomThemesList(random, thisDungeonsPurpose, dungeonLevels.Count);

         List<Card> cardsLeftOnLevel = new List<Card>(); // the collection of cards we are working with on the current dungeon level
         
         for (int j = 0; j < dungeonLevels.Count; j++) // for each dungeon level
         {
            cardsLeftOnLevel.Clear();
            cardsLeftOnLevel.AddRange(dungeonLevels[j].cards); // add all the cards to our collection

            List<Card> changedRoomCards = new List<Card>(); // this is a list of cards that we specifically changed, so we can place halls adjacent for them
            // This assumes cards[0] is the entrance and that the level has at least one card; an
            // empty level throws here.
            changedRoomCards.Add(cardsLeftOnLevel[0]); // add the entrance card (the first card in the list) that was already set in the GenerateStructure function of the generator file
            
            // now PlaceHallsAroundCards() will make sure that the entrance is already connected to some thing or hall
            PlaceHallwaysAroundCards(random, changedRoomCards, j, dungeonPurposeManager);

            // iterate through the existing list of cards on the dungeon level
            for (int i = 1; i <= dungeonLevels[j].cards.Count; i++)
            {
               var card = utility.ChooseOne(random, cardsLeftOnLevel); // pick a random card

               // Cards already typed as halls or adjacent rooms by earlier passes are skipped but
               // still removed from the pool.
               if (card.cardType == CardType.Room) // if the card type has not already been set
               {
                  PlaceRandomNormalRoom(random, card, dungeonPurposeManager, j); 
               }
               cardsLeftOnLevel.Remove(card);
            }

            // numberPerLevel is reset to its maximum before the next level, while numberPerDungeon
            // keeps counting down across all levels.
            foreach (var theme in dungeonPurposeManager.roomThemes) 
            {
               theme.numberPerLevel = theme.numberPerLevelMax;
            }
         }
         SetAllRoomTypes();
      }

      /// <summary>
      /// Updates the .roomType value for every card in the dungeon to correspond to the new .cardType value.
      /// The generator file treats the .cardType as the core value, the value that describes the purposed of the dungeon space.
      /// When this is finished, every card will have a cardType of the ENUM that corresponds to a cs watertight file and prefab.
      /// </summary>
      private void SetAllRoomTypes()
      {
         foreach (DungeonLevel level in dungeonLevels)
         {
            foreach (Card card in level.cards)
            {
               card.roomType = convertCardTypeToRoomType(card.cardType);
            }
         }
      }

      private RoomTypeDungeon convertCardTypeToRoomType(CardType cardType)
      {
         // Any card type not listed below, including Room and WaterDrainRoom, becomes a
         // Hallway.
         RoomTypeDungeon newRoomType = RoomTypeDungeon.Hallway; // default (only upon error)

         switch (cardType)
         {
            case CardType.AnimalPens:
               newRoomType = RoomTypeDungeon.AnimalPen; return newRoomType;
            case CardType.Armory:
               newRoomType = RoomTypeDungeon.Armory; return newRoomType;
            case CardType.BedroomFancy:
               newRoomType = RoomTypeDungeon.Bedroom; return newRoomType;
            case CardType.Brewery:
               newRoomType = RoomTypeDungeon.Brewery; return newRoomType;
            case CardType.BurialChamber:
               newRoomType = RoomTypeDungeon.BurialChamber; return newRoomType;
            case CardType.Chapel:
               newRoomType = RoomTypeDungeon.Chapel; return newRoomType;
            case CardType.Classroom:
               newRoomType = RoomTypeDungeon.Classroom; return newRoomType;
            case CardType.Crypt:
               newRoomType = RoomTypeDungeon.Crypt; return newRoomType;
            case CardType.DimensionalGate:
               newRoomType = RoomTypeDungeon.DimensionalGate; return newRoomType;
            case CardType.DiningRoomLarge:
               newRoomType = RoomTypeDungeon.DiningRoomLarge; return newRoomType;
            case CardType.DiningRoomSmall:
               newRoomType = RoomTypeDungeon.DiningRoomSmall; return newRoomType;
            case CardType.Entrance:
               newRoomType = RoomTypeDungeon.Entrance; return newRoomType;
            case CardType.Exit:
               newRoomType = RoomTypeDungeon.Exit; return newRoomType;
            case CardType.FoodStorage:
               newRoomType = RoomTypeDungeon.FoodStorage; return newRoomType;
            case CardType.Fountain:
               newRoomType = RoomTypeDungeon.Fountain; return newRoomType;
            case CardType.GeneralStorage:
               newRoomType = RoomTypeDungeon.GeneralStorage; return newRoomType;
            case CardType.GenericWorkArea:
               newRoomType = RoomTypeDungeon.GenericWorkArea; return newRoomType;
            case CardType.Hallway:
               newRoomType = RoomTypeDungeon.Hallway; return newRoomType;
            case CardType.Jail:
               newRoomType = RoomTypeDungeon.Jail; return newRoomType;
            case CardType.Kitchen:
               newRoomType = RoomTypeDungeon.Kitchen; return newRoomType;
            case CardType.Laboratory:
               newRoomType = RoomTypeDungeon.Laboratory; return newRoomType;
            // The enum spells this "Libary" and maps it to Library.
            case CardType.Libary:
               newRoomType = RoomTypeDungeon.Library; return newRoomType;
            case CardType.MassSleeping:
               newRoomType = RoomTypeDungeon.MassSleepingArea; return newRoomType;
            case CardType.MuseumOfStatues:
               newRoomType = RoomTypeDungeon.StatueMuseum; return newRoomType;
            case CardType.PlanarGate:
               newRoomType = RoomTypeDungeon.PlanarGate; return newRoomType;
            case CardType.Shop:
               newRoomType = RoomTypeDungeon.Shop; return newRoomType;
            case CardType.Shrine:
               newRoomType = RoomTypeDungeon.Shrine; return newRoomType;
            case CardType.Smithy:
               newRoomType = RoomTypeDungeon.Smithy; return newRoomType;
            case CardType.Stable:
               newRoomType = RoomTypeDungeon.Stable; return newRoomType;
            case CardType.StairwayDown:
               newRoomType = RoomTypeDungeon.StairwayDown; return newRoomType;
            case CardType.StairwayUp:
               newRoomType = RoomTypeDungeon.StairwayUp; return newRoomType;
            case CardType.Study:
               newRoomType = RoomTypeDungeon.Study; return newRoomType;
            case CardType.SummoningRoom:
               newRoomType = RoomTypeDungeon.SummoningRoom; return newRoomType;
            case CardType.Tavern:
               newRoomType = RoomTypeDungeon.Tavern; return newRoomType;
            case CardType.Teleporter:
               newRoomType = RoomTypeDungeon.Teleporter; return newRoomType;
            case CardType.Temple:
               newRoomType = RoomTypeDungeon.Temple; return newRoomType;
            case CardType.ThroneRoom:
               newRoomType = RoomTypeDungeon.ThroneRoom; return newRoomType;
            case CardType.Tomb:
               newRoomType = RoomTypeDungeon.Tomb; return newRoomType;
            case CardType.TrainingWorkArea:
               newRoomType = RoomTypeDungeon.TrainingArea; return newRoomType;
            case CardType.Treasure:
               newRoomType = RoomTypeDungeon.Treasure; return newRoomType;
            case CardType.TrophyHall:
               newRoomType = RoomTypeDungeon.TrophyHall; return newRoomType;
            case CardType.Well:
               newRoomType = RoomTypeDungeon.Well; return newRoomType;
            
            default: return newRoomType;
         }
      }

      /// <summary>
      /// Puts a random normal dungeon RoomType (card.roomType) on a card.
      /// Normal means these rooms will not change the IsAllowedDirection() defaults.
      /// Will also place a few adjacent RoomThemes and hallways.
      /// </summary>
      private void PlaceRandomNormalRoom(System.Random random, Card card, DungeonPurposeManager dungeonPurposeManager, int dungeonLevel)
      {
         List<RoomTheme> allowedNormalRooms = new List<RoomTheme>();
         RoomTheme chosenRoomTheme;
         List<Card> changedRoomCards = new List<Card>();

         foreach (RoomTheme roomTheme in dungeonPurposeManager.roomThemes)
         {
            if (CheckIfRoomTypeIsAllowed(roomTheme, card, dungeonLevel, true, dungeonPurposeManager.roomThemes)) 
            {
                  allowedNormalRooms.Add(roomTheme);   // if we have not met the quota for this room type, add it to the list of allowed ones
            }
         }
         
         if (allowedNormalRooms.Count > 0)
         {
            chosenRoomTheme = utility.ChooseOne(random, allowedNormalRooms); // choose one of the RoomThemes to put on the card

            // Both quotas drop by one. A theme stops being offered once either reaches zero, as
            // checked in CheckIfRoomTypeIsAllowed.
            chosenRoomTheme.numberPerLevel--;
            chosenRoomTheme.numberPerDungeon--;

            card.cardType = chosenRoomTheme.roomType;
            changedRoomCards.Add(card);

            if (chosenRoomTheme.adjacentRooms.Count > 0) // place adjacent roomTheme rooms if the room has them
            {
               // AddAdjacentRooms returns null when there are no empty neighbours. Because
               // CheckIfRoomTypeIsAllowed has already required a free spot, this call expects a
               // non-null result.
               changedRoomCards.AddRange(AddAdjacentRooms(card, chosenRoomTheme, dungeonLevel, dungeonPurposeManager.roomThemes));
            }
            PlaceHallwaysAroundCards(random, changedRoomCards, dungeonLevel, dungeonPurposeManager); // checks for empty spaces around the cards that we just changed
         }
         else if (card.cardType == CardType.Room) // if there are no available RoomThemes to place, make it a hall or dead end
         {
            PlaceDefaultRoom(random, card, dungeonPurposeManager);
         }
      }

      /// <summary>
      /// This function will check for any open card position adjacent to the cards in changedRoomCards (cards that were changed for specific purpose rooms).
      /// If there are any open spaces (if the adjacent card would be legal according to the generator) then place a dead end or hall.
      /// </summary>
      private void PlaceHallwaysAroundCards(System.Random random, List<Card> changedRoomCards, int dungeonLevel, DungeonPurposeManager dungeonPurposeManager)
      {
         List<Card> hallwayCards = new List<Card>(); // collection of hallways to add
         
         foreach (Card changedRoomCard in changedRoomCards)
         {
            // The same empty card can be collected twice from two changed cards; placing it twice
            // only sets the same default again.
            hallwayCards.AddRange(GetListOfEmptyAdjacentCards(changedRoomCard, dungeonLevel));
         }

         foreach (Card hallwayCard in hallwayCards)
         {
            PlaceDefaultRoom(random, hallwayCard, dungeonPurposeManager);
         }
      }

      private void PlaceDefaultRoom(System.Random random, Card card, DungeonPurposeManager dungeonPurposeManager)
      {
         // A card with exactly one allowed direction becomes a dead-end room; every other card
         // becomes a hallway.
         if (card.GetAllowedDirections().Count == 1) // if there is a dead end
         {
            card.cardType = utility.ChooseOne(random, dungeonPurposeManager.defaultDeadEndRoom); // place a dead end
         } 
         else 
         {
            card.cardType = CardType.Hallway; 
         }
      }

      /// <summary>
      /// Check the cards surrounding the current room and place adjacent rooms, if the theme type allows it on a empty space.
      /// </summary>
      private List<Card> AddAdjacentRooms(Card card, RoomTheme roomTheme, int dungeonLevel, List<RoomTheme> allowedRoomThemes)
      {
         List<Card> adjacentEmptyCards = GetListOfEmptyAdjacentCards(card, dungeonLevel);
         List<Card> changedRoomCards = new List<Card>(); // these are cards that changed from hall to something else so we can then ask if we should add halls around them

         if (adjacentEmptyCards.Count > 0)
         {
            foreach (RoomTheme adjacentRoom in roomTheme.adjacentRooms) // a theme can have several adjacent rooms
            {  
                  foreach (Card emptyCard in adjacentEmptyCards) 
                  {
                     // Only still-untyped cards are used. After the first match for a theme the
                     // inner loop stops, so each theme places at most one adjacent room.
                     if (emptyCard.cardType == CardType.Room && CheckIfRoomTypeIsAllowed(adjacentRoom, emptyCard, dungeonLevel, false, allowedRoomThemes)) 
                     {
                        DecrementCounterForAdjacentRoom(adjacentRoom, allowedRoomThemes);
                        emptyCard.cardType = adjacentRoom.roomType;
                        changedRoomCards.Add(emptyCard);
                     break; // stop after one adjacent room is place for each theme
                  }
               }
            }
            return changedRoomCards;
         }
         return null;
      }

      private void DecrementCounterForAdjacentRoom(RoomTheme roomTheme, List<RoomTheme> allowedRoomThemes)
      {
         // Quotas are looked up by room type in the live list, because the adjacentRooms entries
         // may be separate objects. If no entry is found, nothing is counted down.
         var roomAdjusting = allowedRoomThemes.Find(rt => rt.roomType == roomTheme.roomType);
         if (roomAdjusting != null)
         {
            roomAdjusting.numberPerDungeon--;
            roomAdjusting.numberPerLevel--;
         }
      }

      private bool CheckIfRoomTypeIsAllowed(RoomTheme roomTheme, Card card, int dungeonLevel, bool checkAdjacentRooms, List<RoomTheme> allowedRoomThemes)
      {
         if (roomTheme.numberPerDungeon <= 0)
         {
            return false; // if there are no more of this roomTheme left to place
         }
         if (roomTheme.numberPerLevel <= 0 || CheckIfRoomThemeAllowedOnLevel(roomTheme, dungeonLevel) == false)
         {
            return false; // if this room theme does have any left to place on this level
         }
         if (card.GetAllowedDirections().Count < roomTheme.numberOfDoorsMin || card.GetAllowedDirections().Count > roomTheme.numberOfDoorsMax)
         {
            return false; // if the card has the wrong amount of doors
         }
         if (card.onCriticalPath && roomTheme.allowedOnCriticalPath == false)
         {
            return false;  // if the theme is not allowed on the critical path
         }
         List<Card> neighboringCards; 
         // A range of 0 or 1 uses only the direct neighbours.
         if (roomTheme.neverAdjacentRoomRange <= 1) // if the check range is one here are the direct adjacent cards 
         {
            neighboringCards = GetListOfAdjacentCards(card, dungeonLevel);
         }
         else // if we need to check a larger range
         {
            neighboringCards = GetListOfAdjacentCardsInRange(card, dungeonLevel, roomTheme.neverAdjacentRoomRange);
         }
         foreach (var neighboringCard in neighboringCards) 
         {
               // The never-adjacent pairs are checked in both directions, so the order within a
               // pair does not matter.
               foreach (var pair in RoomTheme.neverAdjacentRoomPairs) 
               {
                  if (pair.Key == neighboringCard.cardType && pair.Value == roomTheme.roomType) 
                  {
                     return false;
                  }
                  if (pair.Key == roomTheme.roomType && pair.Value == neighboringCard.cardType) 
                  {
                     return false;
                  }
               }
         }
         if (checkAdjacentRooms && roomTheme.adjacentRooms.Count > 0) // if we need to make sure that there is room to place an adjacent room
         {
            bool result = false;
            foreach (var adjacentCard in GetListOfEmptyAdjacentCards(card, dungeonLevel)) //check all empty adjacent spaces
            {
               // Only the first adjacent room of a theme is checked for space, even though
               // AddAdjacentRooms tries all of them.
               var actualRoomTypeForAdjacent = allowedRoomThemes.Find(rt => rt.roomType == roomTheme.adjacentRooms[0].roomType);
               if (actualRoomTypeForAdjacent == null)
               { 
                  // Falling back to the theme's own copy means a used-up quota in the live list is
                  // not enforced on this path.
                  actualRoomTypeForAdjacent = roomTheme.adjacentRooms[0]; // if we did not find it in the list assume we have run out and are going to place a default Normal one
               }
               // This recursive call passes false, so it never recurses further.
               if (CheckIfRoomTypeIsAllowed(actualRoomTypeForAdjacent, adjacentCard, dungeonLevel, false, allowedRoomThemes) && adjacentCard.cardType == CardType.Room)
               {
                     result = true; // as long as we find just one place it is ok and we will return true, the regular card will be placed first so this can change from hallway to the desired room later
               }
            }
            if (result == false)
            {
               return false; // do not place this original card, return false
            } 
         }
         return true;
      }

      private bool CheckIfRoomThemeAllowedOnLevel(RoomTheme roomTheme, int dungeonLevel)
      {
         if (roomTheme.allowedLevel == AllowedLevel.Any)
         {
            return true;
         }
         else if (roomTheme.allowedLevel == AllowedLevel.TopLevel && dungeonLevel == 0)
         {
            return true;
         }
         else if (roomTheme.allowedLevel == AllowedLevel.Bottom && dungeonLevel == dungeonLevels.Count - 1)
         {
            return true;
         }
         else if (roomTheme.allowedLevel == AllowedLevel.Middle && dungeonLevel != 0 && dungeonLevel != dungeonLevels.Count - 1)
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Returns the cards adjacent to the card in all legal directions (checks IsAllowedDirection()).
      /// Actual cards that are lying outside the dungeon borders are treated as null cards.
      /// </summary>
      public List<Card> GetListOfEmptyAdjacentCards(Card card, int dungeonLevel)
      {
         List<Card> adjacentCards = new List<Card>();

         foreach (WallFacing allowedDirection in card.GetAllowedDirections())
         {
            Card nextCard = GetCardInDirection(card, allowedDirection, dungeonLevel);
            if (nextCard != null && nextCard.cardType == CardType.Room)
            {
               adjacentCards.Add(nextCard);
            }
         }
         return adjacentCards;
      }

      /// <summary>
      /// Returns the cards adjacent to the card in all legal directions (checks IsAllowedDirection()).
      /// Actual cards that are lying outside the dungeon borders are treated as null cards.
      /// </summary>
      public List<Card> GetListOfAdjacentCards(Card card, int dungeonLevel)
      {
         List<Card> adjacentCards = new List<Card>();

         foreach (WallFacing allowedDirection in card.GetAllowedDirections())
         {
            Card nextCard = GetCardInDirection(card, allowedDirection, dungeonLevel);
            if (nextCard != null)
            {
               adjacentCards.Add(nextCard);
            }
         }
         return adjacentCards;
      }

      /// <summary>
      /// Returns the all the cards adjacent to the card in all legal directions (checks IsAllowedDirection()) and the direction in which those cards are in.
      /// Cards were actual cards don't exit (outside the dungeon borders) are treated as plain Room cards with no fancy RoomData or RoomType.
      /// The directions are indexed as chards in fire and water tile maps in the AutomapGenerator. 
      /// </summary>
      public List<Tuple<WallFacing, Card>> GetListOfAdjacentCardsWithDirections(Card card, int dungeonLevel)
      {
         List<Tuple<WallFacing, Card>> adjacentCards = new List<Tuple<WallFacing, Card>>();

         foreach (WallFacing allowedDirection in card.GetAllowedDirections())
         {
            Card nextCard = GetCardInDirection(card, allowedDirection, dungeonLevel);
            if (nextCard != null)
            {
               adjacentCards.Add(new Tuple<WallFacing, Card>(allowedDirection, nextCard)); // add the card with its direction
            }
         }
         return adjacentCards;
      }

      /// <summary>
      /// Returns the cards adjacent to the card in all legal directions (checks IsAllowedDirection()).
      /// The range indicates how many square away we will search.
      /// A range of 0 and 1 are the same and just returns a list of adjacent cards.
      /// </summary>
      public List<Card> GetListOfAdjacentCardsInRange(Card card, int dungeonLevel, int range)
      {
         List<Card> neighboringCards = GetListOfAdjacentCards(card, dungeonLevel); // get the immediate adjacent cards
         List<Card> addCards = new List<Card>();

         if (range > 1)
         {
            // Each pass expands from every card gathered so far, so the result includes the
            // starting card itself, reached back through its neighbours. For example, range 2 from
            // A gives A's neighbours plus their neighbours, which include A.
            for (int i = 1; i <= range-1; i++)
            {
               foreach (Card adjacentCard in neighboringCards) 
               {
                  addCards.AddRange(GetListOfAdjacentCards(adjacentCard, dungeonLevel));  
               }
               
               // Check for and prevent duplicates
               foreach(Card adjacentCard in addCards)
               {
                  // Find compares references, so a card is added only once.
                  if (neighboringCards.Find(c => c == adjacentCard) == null)
                  {
                     neighboringCards.Add(adjacentCard);
                  }
               }
               addCards.Clear();
            }
         }
         return neighboringCards;
      }

      /// <summary>
      /// Calls the card's GetNeighboringRooms() method in order to make sure that we can see adjacent rooms when we enter a new card
      /// </summary>
      public void UpdateAdjacentCards()
      {
         var neighbors = currentCard.GetNeighboringRooms();
         foreach (var i in neighbors)
            i.seen = true;
      }

      /// <summary>
      /// Find the next adjacent card in the chosen direction
      /// </summary>
      public Card GetCardInDirection(Card card, WallFacing direction, int dungeonLevel)
      { 
         Card nextCard = null;
         switch (direction)
         {
            // North is y - 1 and South is y + 1, so y grows going south.
            case WallFacing.North: nextCard = GetCardAtPosition(card.x, card.y - 1, dungeonLevel); break;
            case WallFacing.East: nextCard = GetCardAtPosition(card.x + 1, card.y, dungeonLevel); break;
            case WallFacing.South: nextCard = GetCardAtPosition(card.x, card.y + 1, dungeonLevel); break;
            case WallFacing.West: nextCard = GetCardAtPosition(card.x - 1, card.y, dungeonLevel); break;
         }
         return nextCard;
      }

      /// Accessor for a card in the dungeon at the explicit x, y coordinates;
      /// returns null if there is no explicit match (according to the procedural
      /// dungeon generator's desires, anyway).
      public Card GetCardAtPosition(int _x, int _y, int dungeonLevel)
      {
         // This is a linear scan, and it throws for a level index outside dungeonLevels.
         foreach(var i in dungeonLevels[dungeonLevel].cards)
         {
            if (i.x == _x && i.y == _y)
               return i;
         }      
         return null;
      }

      /// Handle interaction with a RoomFeature that has searchable content.
      /// Returns: When there is a return == false, the player failed to search the RoomFeature and a notification will have been shown (such as because of darkness).
      public bool Search(RoomFeatureDungeon roomFeature)
      {
         // A feature that was already searched gives a notice and returns false without playing
         // any sound.
         if (roomFeature.hasBeenSearched)
         {
            Game.Instance.Notice("Nothing else to find", true);
            return false;
         }
         
         if (!CheckLight())
         {
            Game.Instance.Notice("You can't search in the dark", true);
            return false;
         }
         
         // The feature is marked searched before the loot is handed out, so it cannot be searched
         // twice even if a reward throws.
         roomFeature.hasBeenSearched = true;

         var uuid = currentCard.DungeonUniqueId;
         var searchables = currentCard.dungeonRoomModel.searchables;
         int sb = 0;
         // The index recorded here must match the counting in AfterRoomProcGenChanges. The same
         // feature can be added more than once if it is searched again after a reload.
         foreach (RoomFeatureDungeon searchable in searchables)
         {
            if (searchable == roomFeature)
            {
               rewardRoomsData.Add(uuid + ":" + sb);
            }
            sb++;
         }

         MasterAudioObjectController.PlaySound("ActionSearch");
        
         if (roomFeature.HasItem)
         {
            MasterAudioObjectController.PlaySound("ItemFound");
            
            // do secondary step to get any loot that isn't a map into an event card
            var mapLoot = roomFeature.items.Where(x => x.item is Archmage.TreasureMap).ToList();
            // ToList forces the Select to run now, so the purse claims happen before the maps are
            // used.
            var eventCardsData = roomFeature.items.Except(mapLoot).ToList().Select(reward =>
            {
               //this is for if you take loose gold or a map you don't need to actually do anything just have it modify the inventory directly now
               List<Tuple<string, Action<System.Object>>> choicesLocal = null;
               Item item = reward.GetRewardAsItem();
               if (item is Purse)
               {
                  reward.Claim();
               }
               else
               {
                  choicesLocal = new List<Tuple<string, Action<System.Object>>>
                  {
                     new Tuple<string, Action<System.Object>>("Take", _ => reward.Claim()),
                     new Tuple<string, Action<System.Object>>("Reject", _ =>
                     {
                        // Rejecting drops the item on the current room's floor, using currentCard
                        // at the moment of the click, not at the moment of the search.
                        currentCard.inventory.Add(item);
                        currentCard.ShowNoticeIfItemsAreOnGround();
                     })
                  };
               }
               return new EventCardData(reward.eventCardTitle, reward.imageName, $"You found {reward}!", eventCardAction: EventCardAction.None, payload: choicesLocal);
            }).ToList();
            foreach (var item in mapLoot)
            {
               item.GetRewardAsItem().Use();
            }

            EventCardManager.DisplayMultipleCards(eventCardsData);

            // The items are cleared only after the cards are built; the choice closures keep their
            // own references to the rewards.
            roomFeature.items.Clear();
         }
         
         if (roomFeature.clickDescription != null)
         {
            Game.Instance.Notice(roomFeature.clickDescription);
         }
         return true;
      }

      /// <summary>
      /// Turn on torches and spells based on player submode.
      /// Update fog of war.
      /// Return true if there is light.
      /// </summary>
      public bool CheckLight()
      {
         if (dungeonCamera == null)
         {
            // The light objects are looked up once and then cached. This throws if the scene has
            // no "Entrance/DungeonCamera" or it lacks any of the three child lights.
            dungeonCamera = GameObject.Find("Entrance/DungeonCamera");
            var dungeonCameraTransform = dungeonCamera.transform.parent;
            playerLightSpell = dungeonCameraTransform.Find("Spell Light").gameObject;
            playerLightTorch = dungeonCameraTransform.Find("Torch Light").gameObject;
            entranceLight = dungeonCameraTransform.Find("Entrance Light").gameObject;
         }
         
         // The background refresh is sent both before and after the light changes, so anything
         // listening sees the updated state.
         Messenger.Broadcast(Events.RefreshDarkenedBackground);

         bool hasLight = !HUDController.Instance.currentScene.ShouldDarkenBehindHUD();
         if (!hasLight)
         {
            TurnOffTorches();
            playerLightSpell.SetActive(false);
            playerLightTorch.SetActive(false);
            entranceLight.SetActive(false);
         }
         else
         {
            // At water level 2.8 or higher the room's torches go out, the spell light range
            // doubles from 15 to 30, and torch buffs are removed.
            if (currentCard.WaterLevel < 2.8f)
            {
               TurnOnTorches();
               currentCard.SetTorchesAreLit(true);
               
               var light = playerLightSpell.GetComponent<Light>();
               light.range = 15f;
            }
            else
            {
               TurnOffTorches();
               currentCard.SetTorchesAreLit(false);
               var light = playerLightSpell.GetComponent<Light>();
               light.range = 30f;

               // ToList copies the buffs before removal, so RemoveBuff does not change the
               // collection being looped over.
               var flashlight = Game.Instance.player.GetActiveBuffs(BuffType.Light).ToList();
               foreach (Buff buff in flashlight)
               {
                  if (buff.source is Torch)
                  {
                     LoggerEx.Log("Oh no, your torch goes out because this room is under water!");
                     Game.Instance.player.RemoveBuff(buff);
                  }
               }
            }

            // Lights are only ever switched on here, never off, so a light shown in an earlier
            // room can stay on while lit.
            foreach (Buff buff in Game.Instance.player.GetActiveBuffs(BuffType.Light))
            {
               if (buff.source is Spell)
               {
                  playerLightSpell.SetActive(true);
               }
               else if (buff.source is Torch)
               {
                  playerLightTorch.SetActive(true);
               }
            }

            // The Entrance and Exit use their own light and hide the player's lights.
            if (currentCard.cardType == CardType.Entrance || currentCard.cardType == CardType.Exit)
            {
               entranceLight.SetActive(true);
               playerLightSpell.SetActive(false);
               playerLightTorch.SetActive(false);
            }
         }
         
         Messenger.Broadcast(Events.RefreshDarkenedBackground);
         
         return hasLight;
      }

      /// <summary>
      /// As CheckLight() but will show a notification if there is no light active.
      /// </summary>
      public bool CheckLightAndShowNotice()
      {
         var ret = CheckLight();
         if (!ret)
         {
            Game.Instance.NoticeNonBlocking("You have no light and cannot see much in the dark.\nCast a light spell or light a torch.");
         }
         return ret;
      }

      /// <summary>
      /// Change the player's current card.
      /// Perform room entrance for the new card.
      /// </summary>
      public void SetCurrentCard(Card card)
      {
         currentCard = card;
         ProcessRoomEntrance(currentCard);
         InventorySystemWindow.RefreshShowingInventories();
         card.ShowNoticeIfItemsAreOnGround();
      }

      /// <summary>
      /// Handles a travel action in one of the four directions.
      /// </summary>
      public bool ProcessAction(string state)
      {
         // With no light only directions and empty strings pass, so the player can still leave.
         // With light, any string passes but only a direction moves.
         if (!CheckLightAndShowNotice() && !IsDirection(state) && state != "") return false;

         // Movement is blocked while an event card is showing; the light check above has already
         // run its side effects by then.
         if (EventCardManager.IsCardActive)
         {
            return false;
         }
         
         if (state == WallFacing.North.ToString())  {TravelNorth();}
         if (state == WallFacing.South.ToString())  {TravelSouth();}
         if (state == WallFacing.East.ToString()) {TravelEast();}
         if (state == WallFacing.West.ToString()) {TravelWest();}

         return true;
      }

      /// <summary>
      /// Performs the room entrance. Unexplored rooms also pass their travel time and get explored.
      /// </summary>
      private void ProcessRoomEntrance(Card card)
      {
         Game.Instance.player.DecreaseStress(20); //stress reduction ticks every time the player enters a card
         // The room events and the light check run before the null check below, so a null card
         // throws there first and the logged error is never reached.
         CheckLightAndShowNotice();
         CheckRoomEvent();
         UpdateAdjacentCards();
         
         if (card == null)
         {
            DLogger.Error(806, "Tried to enter a room that doesn't exist.", ErrorSeverity.Fatal, ProcessTag.ProcGen);
            return;
         }

         if (!card.GetExplored())
         {
            // Time passes only on the first entry into a room, before it is marked explored.
            Game.Instance.PassHours(card.travelTime);
            
            card.Explore();
         }
         
         card.seen = true;

         if (card.goal)
         {
            ReachedGoal();
         }
      }

      private void TravelNorth()
      {
         Travel(0, -1);
         PlaySFXWithMasterAudio("SFX_Action_OpenDoor",0.5f, 0f);
      }
      private void TravelSouth()
      {
         Travel(0, 1);
         PlaySFXWithMasterAudio("SFX_Action_OpenDoor",1f,0f);
      }
      private void TravelEast()
      {
         Travel(1, 0);
         PlaySFXWithMasterAudio("SFX_Action_OpenDoor",1f,+0.8f);
      }
      private void TravelWest()
      {
         Travel(-1, 0);
         PlaySFXWithMasterAudio("SFX_Action_OpenDoor",1f,-0.8f);
      }

      /// <summary>
      /// Go to the next card adjacent to the current card, in the given direction.
      /// </summary>
      private void Travel(int xChange, int yChange)
      {
         GoToRoom(currentCard.x + xChange, currentCard.y + yChange);
      }

      /// <summary>
      /// Go to the card specified by the coordinates
      /// </summary>
      private void GoToRoom(int _x, int _y)
      {         
         Card nextCard = GetCardAtPosition(_x, _y, currentCard.dungeonLevel);
         // Throws if there is no card at the target; callers must only move through allowed
         // directions.
         nextCard.previousRoom = currentCard;

         SetCurrentCard(nextCard);
      }

      public void Teleport(int _x, int _y, int level = 0)
      {
         // On the same level this walks straight to the target card with no adjacency check, so
         // GoToRoom throws if no card exists there.
         if (currentCard.dungeonLevel == level)
         {
            Travel(_x - currentCard.x, _y - currentCard.y);
         }
         else
         {
            currentLevelIndex = level;
            // A negative level leaves the dungeon. Any other level first enters that level's
            // cards[0] and then jumps to the target.
            if (currentLevelIndex < 0)
            {
               currentLevelIndex = 0;
               Leave();
            }
            else
            {
               var aCard = dungeonLevels[level].cards[0];
               SetCurrentCard(aCard);
               UpdateAdjacentCards();            
               Travel(_x - currentCard.x, _y - currentCard.y);   
            }      
         }
      }

      /// <summary>
      /// Card event effects.
      /// </summary>
      void CheckRoomEvent()
      {
         // An event fires once per room until PostBattle resets the flag after a loss.
         if (currentCard.eventTriggered)
            return;

         if (currentCard.roomEvent == RoomEvent.Attack && currentCard.patrol != null)
         {
            if (Constants.DevMode && Constants.ignoreCombat)
            {
               return;
            }
            
            currentCard.eventTriggered = true;
            MasterAudioObjectController.PlaySound("CardMonsterAppearsSmall");
            Messenger.Broadcast(Events.HideDungeonMap);
            
            string line = $"{currentCard.patrol.lair.race.namePlural.Capitalize()} {utility.Choose(new[] {"leap to attack", "were waiting for you", "are startled by your sudden entrance"} )}!";

            var raceEncounteredPoss = new[] {"easy", "medium", "hard", "boss"};
            // Ambush sizes are weighted 15, 4, 1 and 0 for easy, medium, hard and boss. The Exit
            // removes easy and medium and adds 10 to hard and 2 to boss, giving 0, 0, 11 and 2.
            int[] raceEncounterWeights = {15, 4, 1, 0};
            if (currentCard.cardType == CardType.Exit)
            {
               raceEncounterWeights[0] = 0;
               raceEncounterWeights[1] = 0;
               raceEncounterWeights[2] += 10;
               raceEncounterWeights[3] += 2;
            }

            // Each level down takes 4 from the easy weight, so on level 3 and below it goes
            // negative. How a negative weight is handled is up to ChooseWeightedCustom.
            raceEncounterWeights[0] -= Math.Max(0, currentLevelIndex * 4);
            var battlePlanSize = utility.ChooseWeightedCustom(raceEncounteredPoss, raceEncounterWeights);

            var encounter = currentCard.patrol.GenerateBattlePlan(battlePlanSize, lair.GetBattleTerrainGuid());
            if (encounter == null)
            {
               DLogger.Error(345, "Failed to generate a battlePlan");
               // When no battle plan can be made the patrol is removed. The room keeps its Attack
               // event, but with no patrol it never fires again.
               currentCard.patrol.RemovePatrol();
               return;
            }
            
            var data = new EventCardData("Ambush", "ambush", line, eventCardAction: EventCardAction.StartBattleFromPatrol, payload: encounter);
            EventCardManager.QueueEventCard(data);
         }
      }

      public void PostBattle(BattleResult result)
      {
         const string UNHANDLED = "Tried to parse an unsupported battle result in the dungeon: {0}";
         switch (result)
         {
            case BattleResult.PlayerWon:
               currentCard.patrol = null;
               currentCard.roomEvent = RoomEvent.None;
               break;
            // The flag is reset and the player is sent back to the previous room, so the ambush
            // fires again on re-entry. currentCard is set directly, without running room entrance.
            case BattleResult.PlayerRan:
               currentCard.eventTriggered = false;
               currentCard = currentCard.previousRoom;
               break;
            default:
               throw new NotImplementedException(string.Format(UNHANDLED, result));
         }
      }

      /// The player wins the dungeon be removing protective groups of enemies
      /// throughout the procedural dungeon.
      private bool IsWipedOut()
      { 
         var remainingPatrols = GetPatrolsRemainingCount();
         return remainingPatrols == 0;
      }

      /// Calculate the remaining number of patrols on all dungeon levels.
      private int GetPatrolsRemainingCount() 
      { 
         var patrolsOnLevels = dungeonLevels.SelectMany((level) => { return level.cards; }).Where(cards => cards.patrol != null);
         return patrolsOnLevels.Count();
      }

      /// The player wins the dungeon by exploring all rooms. 
      private bool IsFullyExplored()
      {  
         var remainingUnexploredRooms = GetUnexploredRoomsCount();
         return remainingUnexploredRooms == 0;
      }

      /// Calculate the remaining number of unexplored rooms on all dungeon levels.
      private int GetUnexploredRoomsCount()
      {
         var unexploredOnLevels = dungeonLevels.SelectMany((level) => { return level.cards; }).Where(card => !card.GetExplored());
         return unexploredOnLevels.Count();
      }

      /// Whether the exit room on the last dungeon level has been explored.
      private bool HasExploredLastRoom()
      {
         // Returns false when there are no levels or no Exit on the last level.
         return dungeonLevels.LastOrDefault()?.cards.Where(card => card.roomType == RoomTypeDungeon.Exit).FirstOrDefault()?.GetExplored() ?? false;
      }

      /// Determines whether the player has won this procedural dungeon.
      public bool Completed()
      {
         // Completion needs every room explored and every patrol removed.
         return IsFullyExplored() && IsWipedOut();
      }

      /// Perform dungeon exit tasks
      public void Leave()
      {
         Messenger.Broadcast(Events.HideDungeonMap);
         Messenger.Broadcast(Events.HideDungeonMiniMap);

         playerIsInDungeon = false;

         // The location is captured before Destroy, because destroying the lair may clear its
         // parent link.
         var topLocation = GetTopLevelLocation();

         if (Completed())
         {
            Player.Log($"Completed dungeon {this}! Destroying it.");
            Dungeons.Destroy(this);
            lair.Destroy(Game.Instance.player);
         }
         else
         {
            // Only door and lever state is saved here; explored and lit rooms and searched
            // features are written to their own lists elsewhere.
            StoreDifficultProcGenChanges();
         }

         Dungeons.LeaveDungeon();
         
         Game.Instance.TravelTo(topLocation);
      }
      
      /// Store generated data regarding small dungeon details, such as opened
      /// doors and toggled levers.
      public void StoreDifficultProcGenChanges()
      {
         // The lists are rebuilt from scratch on each save, so doors that were closed again drop
         // out.
         doorsData = new List<string>();
         leversData = new List<string>();

         foreach (DungeonLevel level in dungeonLevels)
         {
            foreach (var room in level.cards)
            {
               string uniqueRoomId = room.DungeonUniqueId;

               var doors = from item in room.dungeonRoomModel.roomFeatures
                  where item is Door
                  select (Door)item;

               int db = 0;
               foreach (Door door in doors)
               {
                  if (door.facing == WallFacing.North || door.facing == WallFacing.East)
                  {
                     // The db counter advances for every north or east door, open or not, which
                     // matches how AfterProcGenChanges numbers them.
                     if (door.doorSharedData.GetDoorState() == DoorStates.Open)
                     {
                        string doorId = uniqueRoomId + ":" + db;
                        doorsData.Add(doorId);
                     }
                     db++;
                  }
               }

               var levers = from item in room.dungeonRoomModel.roomFeatures
                  where item is Lever
                  select (Lever)item;

               int lb = 0;
               foreach (Lever lever in levers)
               {
                  string leverId = uniqueRoomId + ":" + lb;
                  if (lever.clicked)
                  {
                     leversData.Add(leverId);
                  }
                  lb++;
               }
            }
         }
      }

      virtual protected int GenerateSize(System.Random random)
      {
         // Depth of the cave or dungeon, determining the number of floors.
         int depth = utility.RandomRange(random, 1, 3);

         // The size setting. How many rooms per level.
         int size = 0; 
         // A depth of 1 gives 5 to 8 rooms, 2 gives 7 to 12 and 3 gives 12 to 20, depending on the
         // bounds RandomRange uses.
         if (depth == 1)
            size = utility.RandomRange(random, 5, 8);
         if (depth == 2)
            size = utility.RandomRange(random, 7, 12);
         if (depth == 3)
            size = utility.RandomRange(random, 12, 20);

         return size;
      }

      private static string NameChamber(System.Random random)
      {
         return utility.ChooseOne(random, nameChamberList);
      }

      private static string NameLost(System.Random random)
      {
         return utility.ChooseOne(random, nameLostChamberList);
      }

      public static string GenerateName(System.Random random)
      {
         // Produces names such as "The Forgotten Crypt".
         return "The " + NameLost(random) + " " + NameChamber(random);
      }

      public static string GenerateName(System.Random random, string lastname)
      {
         return GenerateName(random) + " of " + lastname;
      }

      public void SetExploreTime(System.Random random)
      {
         // The time is 2d6 plus the number of rooms on the current level; for example, a roll of 7
         // on a 10-room level gives 17.
         dungeonTime = utility.d6x2(random) + dungeonLevels[currentLevelIndex].cards.Count;
      }

      /// Utility checker for whether a string can be parsed as a direction.
      private static bool IsDirection(string directionString)
      {
         if (directionString == WallFacing.East.ToString() ||
               directionString == WallFacing.West.ToString() ||
               directionString == WallFacing.North.ToString() ||
               directionString == WallFacing.South.ToString())
         {
            return true;
         }
         return false;
      }

      virtual protected void ReachedGoal()
      {
      }

      /// Retrieve the dungeon flavor text to show when the player hovers over/highlights the dungeon on the map.
      public string GetTooltipText()
      {
         // A tooltip can trigger full generation of a dungeon that has never been visited, using
         // the same seed as a real visit.
         GenerateDataWithoutEntering();

         var sb = new StringBuilder();
         sb.Append("Ruins with signs of " + Tag.Highlight(lair.race.namePlural) + ".");
         // Remaining rooms and patrols are shown only after the last level's Exit has been
         // explored.
         if (HasExploredLastRoom())
         {
            var roomsLeft = GetUnexploredRoomsCount();
            var patrolsLeft = GetPatrolsRemainingCount();
            if (roomsLeft > 0)
            {
               sb.Append("\n" + Tag.Highlight(roomsLeft.ToString()) + " remaining " + utility.Pluralize("room", roomsLeft));
            }

            if (patrolsLeft > 0)
            {
               sb.Append("\n" + Tag.Highlight(patrolsLeft.ToString()) + " remaining " + (patrolsLeft > 1 ? lair.race.namePlural : lair.race.name));
            }
         }
         
         return sb.ToString();
      }

      /// Accumulate all light sources to easily change/restore all player light sources.
      private List<FireLightSourceDefinition> FindAllFireLightSources()
      {
         var ret = new List<FireLightSourceDefinition>();
         // This searches the whole scene on every call, so it also catches lights outside the
         // current room.
         ret.AddRange(GameObject.FindObjectsOfType<FireLightSourceDefinition>());
         return ret;
      }



      private void TurnOnTorches()
      {
         var allLightSources = FindAllFireLightSources();
         foreach (var source in allLightSources)
         {
            var loadAndUnload = new List<GameObject>();
            loadAndUnload.AddRange(source.lights.Select(o => o.gameObject));
            loadAndUnload.AddRange(source.particleSystems.Select(o => o.gameObject));
            foreach (var gm in loadAndUnload)
            {
               gm.SetActive(true);
            }

            foreach (var gm in source.sfx)
            {
               gm.enabled = true;
               
            }
         }
      }

      private void TurnOffTorches()
      {
         var allLightSources = FindAllFireLightSources();
         foreach (var source in allLightSources)
         {
            var loadAndUnload = new List<GameObject>();
            loadAndUnload.AddRange(source.lights.Select(o => o.gameObject));
            loadAndUnload.AddRange(source.particleSystems.Select(o => o.gameObject));
            foreach (var gm in loadAndUnload)
            {
               gm.SetActive(false);
            }

            foreach (var gm in source.sfx)
            {
               gm.enabled = false;
            }
         }
      }

      private void AddWater(System.Random random)
      {
         List<WallFacing> possibleDirections = new List<WallFacing>();
         for (int j = 0; j < dungeonLevels.Count; j++) // for each dungeon level
         {
            foreach (Card card in dungeonLevels[j].cards)
            {
               if (card.cardType == CardType.WaterDrainRoom)
               {
                  // 66% of the time water is placed one or two steps away from the drain room,
                  // without stepping straight back; otherwise it goes in a random room that can
                  // hold water. An extra 5% chance adds one more random source.
                  if (utility.d100(random) <= 66)
                  {
                     possibleDirections.Clear();
                     possibleDirections.AddRange(card.GetAllowedDirections());
                     var roll = utility.ChooseOne(random, possibleDirections);
                     var waterAddingCard = GetCardInDirection(card, roll, j);
                     if (waterAddingCard == null)
                     {
                        continue;
                     }

                     possibleDirections.Clear();
                     possibleDirections.AddRange(waterAddingCard.GetAllowedDirections());
                     possibleDirections.Remove(GetOppositeDirection(roll));
                     if (possibleDirections.Count != 0)
                     {
                        roll = utility.ChooseOne(random, possibleDirections);
                        waterAddingCard = GetCardInDirection(waterAddingCard, roll, j);
                     }

                     AddWaterSourceToCard(waterAddingCard, j);
                  }
                  else
                  {
                     // Fails inside ChooseOne if no card on the level can hold water.
                     var waterAddingCard = utility.ChooseOne(random, dungeonLevels[j].cards.Where(a => a.CanHaveWater()).ToList());
                     AddWaterSourceToCard(waterAddingCard, j);
                  }

                  if (utility.d100(random) <= 5)
                  {
                     var possibleRooms = dungeonLevels[j].cards.Where(a => a.CanHaveWater()).ToList();
                     var waterAddingCard = utility.ChooseOne(random, possibleRooms);
                     AddWaterSourceToCard(waterAddingCard, j);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Returns the opposite direction form the one passed in, i.e. opposite wall (pi radians off).
      /// </summary>
      public WallFacing GetOppositeDirection(WallFacing direction)
      {
         switch (direction)
         {
            case WallFacing.North: return WallFacing.South;
            case WallFacing.East: return WallFacing.West;
            case WallFacing.South: return WallFacing.North;
            case WallFacing.West: return WallFacing.East;
         }
         // Any value outside the four directions falls back to East.
         return WallFacing.East;
      }

      public void AddWaterSourceToCard(Card card, int dungeonLevelIndex)
      {
      }

      /// <summary>
      /// Play SFX with Master Audio.
      /// panStereo: -1 is left side, 1 is right side , 0 is default speaker.
      /// </summary>
      private void PlaySFXWithMasterAudio(string SFXName, float volume = 1f, float panStereo = 0f)
      {
         // Requires a scene object named after the sound with an AudioSource in its children, and
         // sets its pan before playing.
         GameObject.Find(SFXName).GetComponentInChildren<AudioSource>().panStereo = panStereo;
         MasterAudio.PlaySoundAndForget(SFXName, volume);
      }

      /// <summary>
      /// Place a hostage / prisoner in this Dungeon!
      /// </summary>
      public void AddHostage(Character hostage)
      {
         // Before generation the hostage is only queued on the lair; EnterFirstTime places queued
         // prisoners once the rooms exist.
         if (!alreadyGenerated)
         {
            if (!lair.prisoners.Contains(hostage))
            {
               lair.prisoners.Add(hostage);
            }
            return;
         }
         
         // The random stream is seeded from the hostage name, position and dungeon name, so the
         // same hostage always lands in the same place.
         System.Random random = utility.NewRandom(hostage.name + x + y + name);
         
         // list of "unexplored" cards
         var allCards = dungeonLevels.SelectMany((level) => { return level.cards; }).ToList();
         // Unexplored rooms with the fewest openings are tried first, and explored rooms only as a
         // fallback.
         var unexploredCards = allCards.Where((c) => { return !c.GetExplored(); }).OrderBy(c => c.GetAllowedDirections().Count).ToList();
         var exploredCards = allCards.Where((c) => { return c.GetExplored(); }).OrderBy(c => c.GetAllowedDirections().Count).ToList();

         var roomFeature = (Archmage.HostageRF) (DungeonRaceManager.GetRace(DungeonRaceType.Human).
            ChooseSomethingTagged(random, "hostage").
            CreateNewInstanceFrom(random));
         roomFeature.hostage = hostage;

         foreach (Card card in unexploredCards)
         {
            if (card.dungeonRoomModel.FindSpotForRoomFeature(random, roomFeature))
            {
               Debug.LogFormat("Placed in unexplored room ({0},{1})", card.x, card.y);
               hostageLocations.Add(card);
               return;
            }
         }

         foreach (Card card in exploredCards)
         {
            if (card.dungeonRoomModel.FindSpotForRoomFeature(random, roomFeature))
            {
               Debug.LogFormat("Placed in explored room ({0},{1})", card.x, card.y);
               hostageLocations.Add(card);
               return;
            }
         }
         
         // If no room has space, the hostage is logged as an error and is not recorded in
         // hostageLocations.
         Debug.LogErrorFormat("Couldn't place the hostage in the {0} dungeon", lair.race.name);
      }

      /// Put something of value (to the player) here at the end of the procedural dungeon.
      public void AddTreasure(Item treasure)
      {
		   // Each call adds a new entry, so adding the same item twice places it twice.
		   treasures.Add(new Reward(treasure) { isCritical = true });
      }

      /// Perform all tasks that completely reveal all dungeon rooms
      /// on all dungeon levels.
      public void RevealDungeonMap()
      {
         dungeonMapUsed = true;
         foreach (var level in dungeonLevels)
         {
            foreach (var card in level.cards)
            {
               card.seen = true;
            }
         }
      }
   }
}
