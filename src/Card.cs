/*
 * Models one dungeon room: its grid position and level, type, contents, water state, doors and
 * links to neighbouring rooms. Generate creates a card of a given CardType and sets names for the
 * special types. Explore and SetTorchesAreLit record state on the card and, once a Dungeon is
 * attached, in that dungeon's explored and lit lists keyed by DungeonUniqueId. Neighbour queries
 * take directions from connectedRooms and the rooms from dungeon.GetCardInDirection, so dungeon
 * must be set before they run when any direction exists. Lock state comes from the Door features
 * in dungeonRoomModel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Linq;

namespace Archmage {
    public class Card : ISaveable {
        public string name;
        public int x;
        public int y;
        public bool seen;
        public CardType cardType;
        public RoomTypeDungeon roomType;
        public RoomEvent roomEvent;
        public Perspective perspective;
        public float travelTime;
        public List<RoomFeature> roomFeatureList = new List<RoomFeature>();
        public int sizeLength;
        public int sizeWidth;
        public int sizeHeight;
        public List<Reward> treasures = new List<Reward>();
        public int temperature;
        /// <summary>
        /// Width times height, ignoring sizeLength. For example, width 3 and height 2 give 6
        /// whatever the length is.
        /// </summary>
        public int TotalSize { get{ return sizeWidth * sizeHeight; } }
        public string subName;
        public TerrainDifficulty terrain;
        public bool wet;
        public float WaterLevel;
        public bool roomIsfullyFlooded;
        public bool waterSource;
        public int waterSourceX;
        public int waterSourceY;
        public Inventory inventory;
        /// <summary>
        /// Set only through Explore and read through GetExplored; it is never cleared here.
        /// </summary>
        private bool explored;
        public bool eventTriggered;
        public bool alreadyEntered;
        public Dictionary<WallFacing, Card> connectedRooms = new Dictionary<WallFacing, Card>();
        public bool goal;
        public bool trapped;
        public Obstacle obstacle;
        public float encounterModifier;
        public DecoratorType decorator;
        public Patrol patrol;
        public bool holdsKey;
        public bool holdsLever;
        public bool holdsLeverFake;
        public DungeonRoomModel dungeonRoomModel;
        public int dungeonMapRoomIndex;
        /// <summary>
        /// Changed only through SetTorchesAreLit, which also records the lit room in the dungeon.
        /// </summary>
        private bool torchesAreLit;
        public Dungeon dungeon;
        public int dungeonLevel;
        /// <summary>
        /// Position key used in the dungeon's explored and lit lists. A room at (3,5) on level 2
        /// gives "3:5:2".
        /// </summary>
        public string DungeonUniqueId {
            get {
                return $"{x}:{y}:{dungeonLevel}";
            }
        }
        public ulong id;
        public Card previousRoom;
        public bool onCriticalPath;

        /// <summary>
        /// While ApplicationMaster.isLoading is true the constructor returns at once. That leaves
        /// dungeonRoomModel and inventory null and id at 0 for the loading code to fill.
        /// roomFeatureList, connectedRooms and treasures still get their field-initializer
        /// instances.
        /// </summary>
        public Card() {
            if(ApplicationMaster.isLoading) {return;}
            dungeonRoomModel = new DungeonRoomModel();
            wet = false;
            eventTriggered = false;
            goal = false;
            roomFeatureList = new List<RoomFeature>();
            connectedRooms = new Dictionary<WallFacing, Card>();
            // Ground inventory for items dropped in the room; it starts with at least 16 slots and
            // grows as needed.
            inventory = new Inventory(){
                name = "Ground",
                autoExpandSlots = true,
                minSlots = 16
            };
            treasures = new List<Reward>();
            decorator = DecoratorType.Nothing;
            encounterModifier = 1f;
            // Draws a new id from the game for every card built outside loading.
            id = Game.Instance.GetNextId();
            // Starts at -1, which is not a valid list index, until a map room index is assigned.
            dungeonMapRoomIndex = -1;
            onCriticalPath = false;
        }

        /// <summary>
        /// The card's name defaults to the enum name of its type, and travel time is 0.5. The
        /// blocks below override the name for entrances, exits and stairways, and set clear terrain
        /// for both stairway types.
        /// </summary>
        public static Card Generate(CardType type) {
            Card card = new Card();
            card.cardType = type;
            card.seen = false;
            card.name = card.cardType.ToString();
            card.travelTime = 0.5f;
            card.wet = false;
            card.WaterLevel = 0f;

            if (card.cardType == CardType.Entrance) {
                card.name = "Entrance";
                // Safe to call here because connectedRooms is still empty and dungeon is null. No
                // neighbour lookups happen and the dungeon list step is skipped, so only the
                // card's own flags are set.
                card.Explore();
                card.eventTriggered = true;
                card.wet = false;
                card.WaterLevel = 0f;
            }

            if (card.cardType == CardType.Exit) {
                card.name = "Exit to Surface";
                card.wet = false;
                card.WaterLevel = 0f;
            }

            if (card.cardType == CardType.StairwayUp) {
                card.name = "StairWay Up";
                card.terrain = TerrainDifficulty.clear;
                card.wet = false;
                card.WaterLevel = 0f;
            }

            if (card.cardType == CardType.StairwayDown) {
                card.name = "StairWay Down";
                card.terrain = TerrainDifficulty.clear;
                card.wet = false;
                card.WaterLevel = 0f;
            }

            return card;
        }

        public bool GetExplored() {
            return explored;
        }
        /// <summary>
        /// Marks this room explored and seen, then marks every linked neighbour as seen but not
        /// explored.
        /// </summary>
        public void Explore() {
            explored = true;
            seen = true;

            var cards = GetNeighboringRooms();
            foreach (Card card in cards) {
                card.seen = true;
            }

            // The Contains check keeps exploredRoomsData free of duplicates when a room is
            // explored again.
            if (dungeon != null && !dungeon.exploredRoomsData.Contains(DungeonUniqueId)) {
                dungeon.exploredRoomsData.Add(DungeonUniqueId);
            }

        }

        public bool GetTorchesAreLit() {
            return torchesAreLit;
        }

        /// <summary>
        /// Turning torches off only clears the flag; an entry already in litRoomsData stays.
        /// </summary>
        public void SetTorchesAreLit(bool value) {
            torchesAreLit = value;
            if (dungeon != null && torchesAreLit && !dungeon.litRoomsData.Contains(DungeonUniqueId)) {
                dungeon.litRoomsData.Add(DungeonUniqueId);
            }
        }

        /// <summary>
        /// Any value other than the four compass facings, including None, maps to None.
        /// </summary>
        public static WallFacing OppositeFacing(WallFacing facing) {
            if (facing == WallFacing.South) { return WallFacing.North; }
            if (facing == WallFacing.North) { return WallFacing.South; }
            if (facing == WallFacing.East) { return WallFacing.West; }
            if (facing == WallFacing.West) { return WallFacing.East; }
            return WallFacing.None;
        }

        /// <summary>
        /// Adds count Searchable features, each drawing its image number from the shared random. A
        /// count of zero or less adds nothing.
        /// </summary>
        public static void AddRoomSearchableFeatures(System.Random random, Card card, int count) {
            for (int i = 0; i < count; i++) {
                card.roomFeatureList.Add(
                    new RoomFeature(random, FeatureType.Searchable)
                );
            }
        }

        /// <summary>
        /// Filters roomFeatureList, not the feature list in dungeonRoomModel that the door and
        /// lever queries read.
        /// </summary>
        private List<RoomFeature> GetFeaturesOfType(FeatureType featureType) {
            List<RoomFeature> features = new List<RoomFeature>();
            foreach (RoomFeature feature in this.roomFeatureList) {
                if (feature.featureType == featureType) { features.Add(feature); }
            }

            return features;
        }

        /// <summary>
        /// Returns a fresh list of the facings that have an entry in connectedRooms.
        /// </summary>
        public List<WallFacing> GetAllowedDirections() {
            return connectedRooms.Keys.ToList();
        }

        public bool IsAllowedDirection(WallFacing facing) {
            return connectedRooms.ContainsKey(facing);
        }

        /// <summary>
        /// A direction counts as locked when its door is in any state other than Open, so Locked,
        /// Stuck and Sealed doors all count.
        /// </summary>
        public List<WallFacing> GetLockedDirections() {
            return dungeonRoomModel.roomFeatures
                .OfType<Door>().Where(door => door.doorSharedData.GetDoorState() != DoorStates.Open)
                .Select(door => door.facing).ToList();
        }

        /// <summary>
        /// Entrances, exits, both stairway types and water drain rooms can never hold water; every
        /// other type can.
        /// </summary>
        public bool CanHaveWater() {
            var canHaveWater = false;

            if (cardType != CardType.Entrance &&
                cardType != CardType.Exit &&
                cardType != CardType.StairwayDown &&
                cardType != CardType.StairwayUp &&
                cardType != CardType.WaterDrainRoom) {
                canHaveWater = true;
            }

            return canHaveWater;
        }

        /// <summary>
        /// Looks for a DungeonKey among the treasure rewards, not among room features.
        /// </summary>
        public bool HasKey() {
            foreach (Reward reward in treasures) {
                if (reward.item is DungeonKey) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Only levers that are still clickable count, so a lever that can no longer be clicked
        /// does not count.
        /// </summary>
        public bool HasLever() {
            return dungeonRoomModel.roomFeatures
                .Where(rf => rf is Lever)
                .Select(rf => rf as Lever)
                .Where(lever => lever.IsClickable())
                .Count() > 0;
        }
        
        public bool HasTrap() {
            return this.trapped;
        }

        /// <summary>
        /// All three conditions must hold: a patrol is assigned, it is currently at the dungeon's
        /// lair, and the room event is Attack.
        /// </summary>
        public bool HasPatrol() {
            return this.patrol != null &&
                this.patrol.currentLocation == dungeon.lair &&
                this.roomEvent == RoomEvent.Attack;
        }

        public bool IsEntrance() {
            return this.cardType == CardType.Entrance ||
                this.cardType == CardType.StairwayUp;
        }

        /// <summary>
        /// Uses any assigned patrol, which is broader than HasPatrol. A room with a patrol
        /// elsewhere is still not empty.
        /// </summary>
        public bool Empty() {
            var hasPatrol = this.patrol != null;
            var isGoal = this.goal;

            return !HasTrap() &&
                !hasPatrol &&
                !HasKey() &&
                !HasLever() &&
                !isGoal &&
                !IsEntrance();
        }

        public override string ToString() {
            // Room type name, then x, y and level, then the id, for example "<type>: (3,5,2) 42".
            return $"{System.Enum.GetName(typeof(RoomTypeDungeon), roomType)}: ({x},{y},{dungeonLevel}) {id}";
        }

        /// <summary>
        /// Each marker found is added to a list, which is joined by utility.ListToString. Doors are
        /// walked only when at least one direction is locked. Each Locked, Stuck or Sealed door
        /// adds its own entry, and Open doors add nothing.
        /// </summary>
        public string GetMapDebugInfo() {
            var info = new List<string>();
            if (HasKey()) { info.Add("Has Key"); }
            if (HasLever()) { info.Add("Has Lever"); }
            if (GetLockedDirections().Count > 0) {
                var doors = dungeonRoomModel.roomFeatures.OfType<Door>().ToList();
                foreach (Door door in doors) {
                    DoorStates state = door.doorSharedData.GetDoorState();
                    if (state == DoorStates.Locked) {
                        // The locked-door entry includes the door's colour, capitalized.
                        info.Add("Has Locked " + door.doorSharedData.color.Capitalize() + " Door");
                    }
                    if (state == DoorStates.Stuck) {
                        info.Add("Has Stuck Door");
                    }
                    if (state == DoorStates.Sealed) {
                        info.Add("Has Sealed Door");
                    }
                }
            }
            return utility.ListToString(info);
        }

        /// <summary>
        /// Directions whose lookup returns null are skipped, so the result can be shorter than
        /// connectedRooms.
        /// </summary>
        public List<Card> GetNeighboringRooms() {
            var cards = new List<Card>();
            foreach (WallFacing facing in GetAllowedDirections()) {
                Card card = dungeon.GetCardInDirection(this, facing, this.dungeonLevel);
                if (card != null) { cards.Add(card); }
            }
            return cards;
        }

        /// <summary>
        /// Unlike GetNeighboringRooms, this adds whatever GetCardInDirection returns, including
        /// null, for each direction that is not locked.
        /// </summary>
        public List<Card> GetUnlockedNeighboringRooms() {
            var cards = new List<Card>();
            var allowedDirections = GetAllowedDirections();
            var lockedDirections = GetLockedDirections();
            foreach (WallFacing facing in allowedDirections) {
                if (!lockedDirections.Contains(facing)) {
                    Card card = dungeon.GetCardInDirection(this, facing, this.dungeonLevel);
                    cards.Add(card);
                }
            }
            return cards;
        }

        /// <summary>
        /// Manhattan distance on x and y only; dungeonLevel is ignored. For example, (1,2) to (4,0)
        /// gives 3 + 2 = 5.
        /// </summary>
        public int DistanceToCard(Card target) {
            var distance = 0;
            distance += Mathf.Abs(x - target.x);
            distance += Mathf.Abs(y - target.y);
            return distance;
        }

        /// <summary>
        /// Runs the ground-inventory tutorial check and shows a notice, but only when the inventory
        /// exists and holds something.
        /// </summary>
        public void ShowNoticeIfItemsAreOnGround() {
            if (inventory != null && !inventory.IsEmpty()) {
                Game.Instance.CheckTutorial(Tutorial.InventoryGround);
                Game.Instance.Notice("There are some items on the ground.");
            }
        }
    }
}
