using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;
using Random = System.Random;

namespace Archmage
{
    /// <summary>
    /// The model of one dungeon room: its size, its surfaces and every feature placed in it. Map
    /// coordinates count cells from the north-west corner (x across the width, z down the length
    /// towards the entrance in the south); world coordinates are centred on the room, with x
    /// mirrored, as DunGen draws it.
    /// </summary>
    public class DungeonRoomModel
    {
        public float width;
        public float height;
        public float length;
        public RoomTypeDungeon roomType;
        public DungeonRace Race { get; private set; }
        public DungeonRace RaceForDecoration { get; private set; }
        public DungeonRaceType? raceType => Race?.type;
        public DungeonRaceType? raceForDecorationType => RaceForDecoration?.type;

        public Floorspace floorspace;
        public List<RoomFeatureDungeon> roomFeatures = new List<RoomFeatureDungeon>();
        /// <summary>
        /// Placed features with a loot chance, which the player can search.
        /// </summary>
        public List<RoomFeatureDungeon> searchables = new List<RoomFeatureDungeon>();
        /// <summary>
        /// How many placed features carry each tag; DungeonRoom.IsSatisfactory ranks layouts by it.
        /// </summary>
        public Dictionary<string, int> roomFeatureTags = new Dictionary<string, int>();

        public string matWall;
        public string matFloor;
        public string matCeiling;
        public bool hasArchedCeiling;
        public bool hasMoulding;
        public bool hasBaseboards;
        public bool hasWallColumns;
        public bool hasTreasureChest;

        private DungeonRoom dungeonRoom;
        private Card card;
        private static readonly WallFacing[] walls = { WallFacing.North, WallFacing.West, WallFacing.East };

        public DungeonRoomModel() { }

        public DungeonRoomModel(int length, int width, int height)
        {
            this.length = length;
            this.width = width;
            this.height = height;
            floorspace = new Floorspace(length, width, height);
        }

        /// <summary>
        /// The template of the room's type. Changing roomType (SceneDungeon turns rooms that fail
        /// into hallways) switches to the shared template of the new type.
        /// </summary>
        public DungeonRoom RoomType
        {
            get
            {
                if ((dungeonRoom == null || dungeonRoom.type != roomType) && card != null)
                {
                    dungeonRoom = DungeonRoom.GetRoomOfType(card, roomType);
                }
                return dungeonRoom;
            }
        }

        /// <summary>
        /// Lays out the room for the card. A layout that lacks a tag its room type requires is laid
        /// out again, three times at most; the last layout is kept either way.
        /// </summary>
        public void CreateRoom(Random random, DungeonRoom roomType, DungeonRace race, DungeonRace raceForDecoration, Card card)
        {
            dungeonRoom = roomType;
            this.roomType = roomType.type;
            Race = race;
            RaceForDecoration = raceForDecoration;
            this.card = card;
            bool moulding = hasMoulding;
            for (int attempt = 0; attempt < 3; attempt++)
            {
                // Ceiling beams switch the moulding off, so each layout starts from the rolled value.
                hasMoulding = moulding;
                LayOut(random);
                if (roomType.IsSatisfactory(this, out _)) break;
            }
        }

        private void LayOut(Random random)
        {
            floorspace = new Floorspace((int)length, (int)width, (int)height);
            roomFeatures = new List<RoomFeatureDungeon>();
            searchables = new List<RoomFeatureDungeon>();
            // Every ranked and required tag must be a key, because IsSatisfactory reads them by index.
            roomFeatureTags = RoomType.rankedTags.Keys.Concat(RoomType.requiredTags.Keys).Distinct().ToDictionary(tag => tag, tag => 0);
            DunGen.debug.StartCreatingRoom(this, card);

            // Structures go first: the doors must fit around the stairs and the columns.
            if (RoomType is StairwayUp || RoomType is StairwayDown) PlaceStairwell(random);
            if (hasWallColumns)
            {
                new Column().Place(random, this);
                DunGen.debug.PlacedColumns();
            }
            PlaceDoors(random);
            if (card.holdsLever) PlaceLever(random, "real");
            if (card.holdsLeverFake) PlaceLever(random, "fake");

            DunGen.debug.DecoratingRoom();
            DunGen.debug.StartFillingRoom(RoomType.majors, RoomType.minors);
            if (hasTreasureChest) PlaceDecorator(random, new Decorator("chest"), Race);
            foreach (Decorator decorator in RoomType.majors) PlaceDecorator(random, decorator, Race);
            foreach (Decorator decorator in RoomType.minors) PlaceDecorator(random, decorator, Race);
            foreach (Decorator decorator in RoomType.library) FillWall(random, decorator, Race);
            foreach (Decorator decorator in RoomType.wallProps) PlaceDecorator(random, decorator, Race, random.Choose(walls));
            // Stains come from the decorating race.
            foreach (var stains in RoomType.wallStains)
            {
                foreach (Decorator decorator in stains.Value) PlaceDecorator(random, decorator, RaceForDecoration, stains.Key);
            }
            foreach (Decorator decorator in RoomType.floorStains) PlaceDecorator(random, decorator, RaceForDecoration);

            new CeilingDecorator(this).Decorate(random);
            if (hasBaseboards) new BaseboardPlacer(this).PlaceBaseboards(random, 0.5f);
            if (hasMoulding) PlaceMoulding(random);
            DunGen.debug.CreatedRoom(this, card);
        }

        private void PlaceStairwell(Random random)
        {
            var stairs = Race.ChooseSomethingTagged(random, RoomType is StairwayDown ? "stairway down" : "stairway up")?.CreateNewInstanceFrom(random);
            // The stairs stand outside the floor grid, below the floor or beyond the back wall;
            // Stairway.Place reserves the floor in front of them, so they take no cells themselves.
            if (stairs != null) stairs.isPhantom = true;
            if (stairs != null && stairs.Place(random, this)) DunGen.debug.PlacedStairwells(stairs);
            else DunGen.debug.FailedToPlaceStairwells(RoomType);
        }

        private void PlaceDoors(Random random)
        {
            var doors = new List<RoomFeatureDungeon>();
            int doorsPlaced = 0;
            foreach (WallFacing facing in card.GetAllowedDirections())
            {
                Door door = ChooseDoor(random, facing);
                if (door == null) continue;
                doors.Add(door);
                DunGen.debug.PlacingDoor(door, facing);
                bool placed;
                // The south door is the way back behind the viewer: it is kept but never drawn.
                if (facing == WallFacing.South)
                {
                    placed = door.Place(random, this);
                    roomFeatures.Add(door);
                }
                else
                {
                    placed = PlaceAgainstWall(random, door, facing, RoomType.centeredDoors.TryGetValue(facing, out bool centered) && centered);
                }
                if (placed) doorsPlaced++;
                else DunGen.debug.FailedToPlaceDoor(door, facing, 1);
            }
            DunGen.debug.PlacedDoors(card, doors, doorsPlaced, RoomType.centeredDoors);
        }

        /// <summary>
        /// A door leading to a room that already has its side of the doorway takes that side's
        /// shared data, so both faces lock and open together and look alike.
        /// </summary>
        private Door ChooseDoor(Random random, WallFacing facing)
        {
            Door otherFace = card.dungeon?.GetCardInDirection(card, facing, card.dungeonLevel)?.dungeonRoomModel?.roomFeatures
                .OfType<Door>().FirstOrDefault(door => door.facing == Opposite(facing));
            List<RoomFeatureDungeon> options;
            if (facing == WallFacing.South)
            {
                options = Race.FindFeaturesWithTag("door south");
            }
            else
            {
                float wallLength = facing == WallFacing.North ? width : length;
                options = Race.NarrowFeaturesBy(new List<string> { "door" }, new List<string> { "door south" })
                    .Where(door => 2 * door.Extents.y <= height && 2 * (facing == WallFacing.North ? door.Extents.x : door.Extents.z) < wallLength).ToList();
                if (options.Count == 0) DunGen.debug.FailedToFindDoorPrefab(wallLength, height);
            }
            if (options.Count == 0) return null;

            RoomFeatureDungeon template = null;
            if (otherFace != null && facing != WallFacing.South)
            {
                template = options.Find(door => door.prefab == otherFace.doorSharedData.prefab);
                if (template == null) DunGen.debug.FailedToFindSpecifiedDoorPrefab(otherFace.doorSharedData);
            }
            var chosen = (Door)(template ?? random.ChooseOne(options)).CreateNewInstanceFrom(random);
            chosen.container = "doors";
            chosen.doorSharedData = otherFace?.doorSharedData ?? new DoorSharedData(random) { id = Game.Instance.GetNextId(), prefab = chosen.prefab };
            chosen.doorSharedData.SetDoorReference(chosen);
            chosen.swingOrientation = chosen.doorSharedData.swingOrientation;
            return chosen;
        }

        private void PlaceLever(Random random, string kind)
        {
            var options = Race.NarrowFeaturesBy(new List<string> { "lever", kind });
            if (options.Count == 0)
            {
                DunGen.debug.FailedToFindTagInLibrary("lever");
                return;
            }
            var lever = random.ChooseOne(options).CreateNewInstanceFrom(random);
            foreach (WallFacing facing in walls.OrderBy(wall => random.Next()))
            {
                if (PlaceAgainstWall(random, lever, facing, false)) return;
            }
        }

        private RoomFeatureDungeon Pick(Random random, Decorator decorator, DungeonRace race)
        {
            var template = decorator.PickOne(random, race);
            if (template == null) DunGen.debug.FailedToFindPrefabFor(decorator, race);
            return template;
        }

        /// <summary>
        /// Wall props, features marked against a wall and decorators given a wall go along a wall;
        /// the rest go on the floor. Each try starts from a fresh copy of the chosen feature.
        /// </summary>
        private void PlaceDecorator(Random random, Decorator decorator, DungeonRace race, WallFacing facing = WallFacing.None)
        {
            var template = Pick(random, decorator, race);
            if (template == null) return;
            if (template.fillAvailableSpace)
            {
                FillWall(random, template, facing == WallFacing.None ? random.Choose(walls) : facing);
                return;
            }
            const int attempts = 5;
            for (int i = 1; i <= attempts; i++)
            {
                var rf = template.CreateNewInstanceFrom(random);
                bool onWall = facing != WallFacing.None || rf.againstWall || rf.type == RoomFeatureType.WallProp;
                DunGen.debug.TryToPlace(rf, rf.againstWall, rf.fillAvailableSpace, rf.centerItem, rf.type == RoomFeatureType.WallProp);
                bool placed = onWall
                    ? PlaceAgainstWall(random, rf, facing == WallFacing.None ? random.Choose(walls) : facing, rf.centerItem)
                    : rf.centerItem ? rf.Place(random, this, (int)width / 2, 0, (int)length / 2) : rf.Place(random, this);
                if (placed)
                {
                    DunGen.debug.FoundPlaceFor(rf, rf.GetPosition(), i);
                    return;
                }
            }
            DunGen.debug.FailedToFindPlaceFor(decorator, attempts);
        }

        private void FillWall(Random random, Decorator decorator, DungeonRace race)
        {
            var template = Pick(random, decorator, race);
            if (template != null) FillWall(random, template, random.Choose(walls));
        }

        /// <summary>
        /// Lines one wall with copies of the feature, a few cells apart, from its first free stretch
        /// onwards.
        /// </summary>
        private void FillWall(Random random, RoomFeatureDungeon template, WallFacing facing)
        {
            const int copies = 4;
            const int spaceBetween = 3;
            DunGen.debug.FillingFurnitureAgainstWall(template, facing, copies, spaceBetween, true);
            var badSpots = new HashSet<DV3>();
            for (int i = 0; i < copies; i++)
            {
                var rf = template.CreateNewInstanceFrom(random);
                if (!PlaceAgainstWall(random, rf, facing, false, badSpots)) continue;
                float along = facing == WallFacing.North ? rf.x : rf.z;
                for (int k = 1; k <= spaceBetween; k++) badSpots.Add(floorspace.GetPlaceNearWall(facing, rf, along + k));
            }
        }

        /// <summary>
        /// Finds a free spot along the wall (its middle when centred, the first free one when
        /// filling) and places the feature there, facing into the room.
        /// </summary>
        private bool PlaceAgainstWall(Random random, RoomFeatureDungeon rf, WallFacing facing, bool centered, HashSet<DV3> fillSkipping = null)
        {
            // Wall hangings hang one unit above the floor.
            if (rf is WallObject && !rf.isChimney && rf.sizey + 1 > height)
            {
                DunGen.debug.FailedToPlaceWallHangingBecauseItsTooBig(rf, rf.sizey + 1, (int)height);
                return false;
            }
            DunGen.debug.PlacingFurnitureAgainstWall(rf, facing, 5, false);
            rf.facing = facing;
            rf.GetReadyForPlacement(this);
            DV3 spot = centered ? floorspace.PickCenterSpotOnWall(rf, facing)
                : fillSkipping != null ? floorspace.PickNextAvailableFillSpot(rf, facing, fillSkipping)
                : floorspace.PickSpot(random, rf, facing, 5);
            if (spot == null) return false;
            rf.x = spot.x;
            rf.y = spot.y;
            rf.z = spot.z;
            rf.worldTransform.rotation.y = FacingRotation(facing);
            // Wall objects place themselves at the spot; anything else is put there as it stands.
            bool placed = rf is WallObject ? rf.Place(random, this) : AddRoomFeature(random, rf, rf.CanCollideWithWall());
            if (!placed) fillSkipping?.Add(spot);
            else if (!(rf is WallObject)) rf.worldTransform.position = Translate(rf);
            return placed;
        }

        private static float FacingRotation(WallFacing facing)
        {
            if (facing == WallFacing.West) return -90;
            if (facing == WallFacing.East) return 90;
            return facing == WallFacing.South ? 180 : 0;
        }

        private static WallFacing Opposite(WallFacing facing)
        {
            if (facing == WallFacing.North) return WallFacing.South;
            if (facing == WallFacing.South) return WallFacing.North;
            return facing == WallFacing.West ? WallFacing.East : WallFacing.West;
        }

        /// <summary>
        /// Adds the feature at its current position if its cells (and any children it requires)
        /// are free. isStructure lets it run into the walls.
        /// </summary>
        public bool AddRoomFeature(Random random, RoomFeatureDungeon rf, bool isStructure = false)
        {
            PrepareForPlacement(random, rf);
            if (!floorspace.CanPlace(rf, out string reason, isStructure))
            {
                DunGen.debug.FailedToPlaceRoomFeature(rf, reason, floorspace, isStructure);
                return false;
            }
            Commit(rf, isStructure);
            return true;
        }

        /// <summary>
        /// Adds the feature at its current position without checking for room; cells already taken
        /// stay with their first owner.
        /// </summary>
        public void AddRoomFeatureForced(Random random, RoomFeatureDungeon rf, bool allowWall)
        {
            PrepareForPlacement(random, rf);
            Commit(rf, allowWall);
        }

        private void PrepareForPlacement(Random random, RoomFeatureDungeon rf)
        {
            rf.GetReadyForPlacement(this);
            rf.AssignMapCoordinates(rf.GetPosition(), rf, this);
            rf.FillAnchoredPoints(random, this);
        }

        private void Commit(RoomFeatureDungeon rf, bool allowWall)
        {
            // Children that do not fit are dropped by FillSpace, so only the survivors are listed.
            floorspace.FillSpace(rf, allowWall, this);
            foreach (var feature in new[] { rf }.Concat(rf.GetAllDescendants()))
            {
                roomFeatures.Add(feature);
                if (feature.lootChance > 0) searchables.Add(feature);
                foreach (string tag in feature.tags) roomFeatureTags[tag] = roomFeatureTags.GetValueOrDefault(tag) + 1;
            }
            DunGen.debug.PlacedRoomFeature(rf, allowWall);
        }

        /// <summary>
        /// Tries the feature at one random free spot of the finished room (hostages are put in
        /// after the dungeon is built).
        /// </summary>
        public bool FindSpotForRoomFeature(Random random, RoomFeatureDungeon rf)
        {
            return rf.Place(random, this);
        }

        /// <summary>
        /// Reserves a box of cells (x across, z along, y up) under a dummy feature named "Reserved"
        /// that shows the given symbol on the map.
        /// </summary>
        public void FillSpace(int x, int z, int y, int sizex, int sizez, int sizey, char symbol, bool allowWalls = false)
        {
            var reserved = RoomFeatureDungeon.CreateDummy();
            reserved.name = "Reserved";
            reserved.symbol = symbol;
            reserved.blocksBaseboards = true;
            for (int xx = x; xx < x + sizex; xx++)
                for (int yy = y; yy < y + sizey; yy++)
                    for (int zz = z; zz < z + sizez; zz++)
                        reserved.AddCoordinate(new DV3(xx, yy, zz));
            reserved.coordinatesFinalized = true;
            floorspace.FillSpace(reserved, allowWalls, this);
        }

        /// <summary>
        /// Adds one piece of trim (baseboard or moulding) against a wall; trim takes no floor cells.
        /// scale shortens a piece cut off by a door.
        /// </summary>
        public void PlaceTrimwork(Random random, string tag, float x, float y, float z, WallFacing facing, float scale = 1f)
        {
            var trim = Race.ChooseSomethingTagged(random, tag)?.CreateNewInstanceFrom(random);
            if (trim == null) return;
            trim.x = x;
            trim.y = y;
            trim.z = z;
            trim.facing = facing;
            trim.container = tag;
            trim.isPhantom = true;
            trim.worldTransform.position = Translate(trim);
            trim.worldTransform.rotation.y = FacingRotation(facing);
            trim.worldTransform.scale.x = scale;
            roomFeatures.Add(trim);
        }

        private void PlaceMoulding(Random random)
        {
            for (var i = 0; i <= width; i++) PlaceTrimwork(random, "moulding", i + 0.5f, height, 0, WallFacing.North);
            for (var i = 0; i <= length + DunGen.extraLength; i++)
            {
                PlaceTrimwork(random, "moulding", 0, height, i + 0.5f, WallFacing.West);
                PlaceTrimwork(random, "moulding", width, height, i - 0.5f, WallFacing.East);
            }
        }

        public float TranslateX(float x)
        {
            return width / 2 - x + 0.5f;
        }

        public float TranslateZ(float z)
        {
            return z - length / 2 - 0.5f;
        }

        /// <summary>
        /// World position of the feature's map position.
        /// </summary>
        public DV3 Translate(RoomFeatureDungeon rf)
        {
            return new DV3(TranslateX(rf.x), rf.y, TranslateZ(rf.z));
        }

        /// <summary>
        /// A small random turn about the vertical axis, up to 15 degrees either way.
        /// </summary>
        public void FudgeRotationY(Random random, RoomFeatureDungeon rf)
        {
            rf.worldTransform.rotation.y += random.RandomRange(-15, 15);
        }

        /// <summary>
        /// Tilts a wall hanging by up to 6 degrees, two times in three.
        /// </summary>
        public void FudgeRotationZ(Random random, WallObject rf)
        {
            if (random.d6() <= 2) return;
            rf.worldTransform.rotation.z += random.RandomPercent(-6, 6, 2) * 100;
        }

        /// <summary>
        /// Points to light the room from: one per stretch of about eight units, spread evenly down
        /// the middle of the room at half its height.
        /// </summary>
        public List<Vector3> FindRoomFoci()
        {
            int count = Mathf.Max(1, Mathf.RoundToInt(length / 8));
            var foci = new List<Vector3>();
            for (int i = 0; i < count; i++) foci.Add(new Vector3(0, height / 2, length * (i + 0.5f) / count - length / 2));
            return foci;
        }

        /// <summary>
        /// Where the viewer stands: at eye height in the alcove south of the room, looking north.
        /// </summary>
        public DTransform GetCamera()
        {
            return new DTransform(0, Mathf.Min(height / 2, 2), DunGen.extraLength / 2f);
        }

        public bool HasAllDoors(Card card)
        {
            return card.GetAllowedDirections().All(facing => roomFeatures.OfType<Door>().Any(door => door.facing == facing));
        }

        public List<RoomFeatureDungeon> GetAllRoomFeaturesWithItems()
        {
            return roomFeatures.Where(rf => rf.HasItem).ToList();
        }
    }
}
