/*
 * Builds dungeon room models and draws them into the Unity scene. GenerateRoom, or Regenerate for
 * a card, rolls the optional architecture and picks a material palette. It then hands
 * DungeonRoomModel.CreateRoom a seed made from the card position and attempt number. LoadRoom
 * turns a model into GameObjects: PrepRoom replaces the scene's "Room" object and its containers,
 * then ProBuilder meshes form the walls, floor and ceiling. After that ambient lights are added,
 * features are instantiated recursively, and the camera is set at the entrance. The room and
 * container fields are shared by these steps, so drawing works only after PrepRoom has run.
 */
using Defiance;
using ProBuilder2.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using ManyTuple = System.Tuple<int, int, int>;
using Random = System.Random;

namespace Archmage
{
    public class DunGen : UnityEngine.ScriptableObject
    {
        public static DunGenDebugDispatcher debug = new DunGenDebugDispatcher();
        public DungeonRoomModel room;
        public DungeonRace race;
        /// <summary>
        /// Extra depth on the +z side. Side walls, floor and ceiling are length + extraLength long
        /// and shifted by half of it, so with length 10 they span z -5 to 8.
        /// </summary>
        public static int extraLength = 3;

        /// <summary>
        /// Root that every drawn piece is parented to. It stays null until PrepRoom runs.
        /// </summary>
        private GameObject container;
        private GameObject mouldingContainer;
        private GameObject baseboardContainer;
        private GameObject columnContainer;
        private GameObject doorContainer;


        private void PrepRoom()
        {
            // Find or Create room game object
            container = GameObject.Find("Room");
            // The scene is read before the old room is destroyed, so the new room goes into the
            // same scene, or into the active scene if there was no room.
            UnityEngine.SceneManagement.Scene sceneOfExistingRoom = container != null ? container.scene : SceneManager.GetActiveScene();
            if (container != null)
            {
                // Removes the old room at once rather than at the end of the frame, so later
                // GameObject.Find calls can't return its objects.
                DestroyImmediate(container);
            }
            container = new GameObject("Room");
            SceneManager.MoveGameObjectToScene(container, sceneOfExistingRoom);
            container.transform.position = Vector3.zero;

            // Create containers
            mouldingContainer = new GameObject("Moulding");
            baseboardContainer = new GameObject("Baseboards");
            columnContainer = new GameObject("Columns");
            doorContainer = new GameObject("Doors");

            // Parent containers
            mouldingContainer.transform.SetParent(container.transform, false);
            baseboardContainer.transform.SetParent(container.transform, false);
            columnContainer.transform.SetParent(container.transform, false);
            doorContainer.transform.SetParent(container.transform, false);
        }

        /// <summary>
        /// Seeds from the attempt number, dungeon name, level and card coordinates, so the same
        /// card and attempt give the same seed string. Dimensions are scaled, then truncated: width
        /// 10 times 1.25 becomes 12.
        /// </summary>
        public DungeonRoomModel Regenerate(Card card, int attemptNumber, float widthMultiplier = 1, float heightMultiplier = 1, float lengthMultiplier = 1, bool forceTreasureChest = false)
        {
            var dungeonRoom = card.dungeonRoomModel;
            dungeonRoom.roomType = card.roomType;
            SquirrelNoise5.RandomSquirrelNoise random = new SquirrelNoise5.RandomSquirrelNoise($"{attemptNumber}-{card.dungeon.name}-{card.dungeonLevel}-{card.x}-{card.y}");
            return GenerateRoom(
                random, dungeonRoom.RoomType, dungeonRoom.Race, dungeonRoom.RaceForDecoration,
                (int)(dungeonRoom.width * widthMultiplier), (int)(dungeonRoom.height * heightMultiplier), (int)(dungeonRoom.length * lengthMultiplier),
                card, card.dungeon, card.dungeonLevel, attemptNumber,
                forceTreasureChest);
        }

        /// <summary>
        /// Builds a new model, rolls features and materials, and fills its contents. Nothing is
        /// drawn here.
        /// </summary>
        public DungeonRoomModel GenerateRoom(Random random, DungeonRoom roomType, DungeonRace race, DungeonRace raceForDecoration, int width, int height, int length, Card card = null, Dungeon dungeon = null, int dungeonLevelIndex = 0, int attemptNumber = 0, bool forceTreasureChest = false)
        {
            room = new DungeonRoomModel(length, width, height);

            // Clear log file
            LogFile.Clear("FULL");
            LogFile.Clear("DUNGEN");
            string sep = $"\n{DateTime.Now} -- Generating new room...\n";
            LogFile.Write("FULL", sep);
            LogFile.Write("DUNGEN", sep);

            room.hasArchedCeiling = false;
            room.hasWallColumns = false;
            room.hasMoulding = false;
            room.hasBaseboards = false;
            room.hasTreasureChest = forceTreasureChest;
            // A chance of 0.3 passes on rolls of 30 or lower. The four rolls draw from random in
            // this fixed order, so reordering them changes every later result for the same seed.
            if (utility.d100(random) <= roomType.chanceOfArchedCeiling * 100) { room.hasArchedCeiling = true; };
            if (utility.d100(random) <= roomType.chanceOfColumns * 100) { room.hasWallColumns = true; };
            if (utility.d100(random) <= roomType.chanceOfMoulding * 100) { room.hasMoulding = true; };
            if (utility.d100(random) <= roomType.chanceOfBaseboards * 100) { room.hasBaseboards = true; };
            MaterialPalette materialPalette;

            // A card, or the absence of a dungeon, gets a fresh palette refined from random. Only
            // a dungeon given without a card reuses its palette, so Regenerate's rooms always get
            // their own.
            if (card != null)
            {
                materialPalette = new MaterialPalette();
                materialPalette.RefinePalette(random);
            }
            else if (dungeon == null)
            {
                materialPalette = new MaterialPalette();
                materialPalette.RefinePalette(random);
            }
            else
            {
                materialPalette = dungeon.materialPalette;
            }

            // Reads card.dungeonLevel and card.dungeon when a card is given; without one those
            // parts of the seed are left empty.
            SquirrelNoise5.RandomSquirrelNoise noise = new SquirrelNoise5.RandomSquirrelNoise($"card:{card?.dungeonLevel} {card?.dungeon.name}-{card?.x}:{card?.y}{(attemptNumber > 0 ? $" attempt {attemptNumber}" : "")}");
            // CreateRoom receives this noise rather than random. The attempt enters the seed only
            // when it is above zero.
            room.CreateRoom(noise, roomType, race, raceForDecoration, card);
            room.matCeiling = materialPalette.GetCeilingMaterial(roomType.type);
            room.matWall = materialPalette.GetWallMaterial(roomType.type);
            room.matFloor = materialPalette.GetFloorMaterial(roomType.type);

            // Moves only a room that an earlier LoadRoom created. Integer division truncates, so
            // length 15 gives z = -7.
            if (container != null)
                container.transform.position = new Vector3(0, 0, -length / 2);

            return room;
        }

        /// <summary>
        /// PrepRoom must run first, because every piece drawn below is parented to the containers
        /// it creates.
        /// </summary>
        public void LoadRoom(DungeonRoomModel _room)
        {
            room = _room;

            PrepRoom();

            // Draw walls
            DrawWall(new Vector3(1, room.height, room.length + extraLength), new Vector3(room.width / 2, 0, extraLength / 2f), room.matWall);
            DrawWall(new Vector3(1, room.height, room.length + extraLength), new Vector3(-room.width / 2 - 1, 0, extraLength / 2f), room.matWall);
            // Entrance and stairway rooms get a back wall with a stairwell opening. For
            // StairwayDown the opening is closed off further back.
            if (room.RoomType is Entrance || room.RoomType is StairwayUp || room.RoomType is StairwayDown)
                DrawBackWallStairs(room.width, room.height, room.length, room.matWall, room.RoomType is StairwayDown);
            else
                DrawWall(new Vector3(room.width, 2 * room.height, 1), new Vector3(0, 0, -(room.length / 2) - 0.5f), room.matWall);

            // Draw floor
            DrawFloor(room.width, room.length, extraLength, room.matFloor);

            // Draw ceiling
            DrawCeiling(room.width, room.height, room.length + extraLength, room.matCeiling, Vector3.forward * extraLength / 2, room.hasArchedCeiling);

            // Assign room features to containers
            var roomFeatures = room.roomFeatures.Where(rf => rf.parent == null).Where(rf => rf.shouldPlace).ToList();
            var baseboardFeatures = roomFeatures.Where(rf => rf.container == "baseboard").ToList();
            var mouldingFeatures = roomFeatures.Where(rf => rf.container == "moulding").ToList();
            var columnFeatures = roomFeatures.Where(rf => rf.container == "columns").ToList();
            var doorFeatures = roomFeatures.Where(rf => rf.container == "doors").ToList();
            // A feature whose container string matches none of the five names is not drawn.
            // SouthDoor is excluded here and again in Draw.
            var props = roomFeatures.Where(rf => rf.container == "" && !(rf is SouthDoor)).ToList();

            AddAmbientLighting();

            // Place room features
            Draw(baseboardFeatures, baseboardContainer);
            Draw(mouldingFeatures, mouldingContainer);
            Draw(columnFeatures, columnContainer);
            Draw(doorFeatures, doorContainer);
            Draw(props, container);

            // Move camera to entrance
            MoveCamera(room.RoomType.dungeonCameraTransformOverride);

            // Position the room
            container.transform.position = new Vector3(0f, 0f, -room.length / 2);

            // log
            string message = $"\n{DateTime.Now} -- Drawing room {room.RoomType.name} with dimensions {room.width}x{room.height}x{room.length}\n";
            LogFile.Write("FULL", message);
            LogFile.Write("DUNGEN", message);
        }

        private void Draw(List<RoomFeatureDungeon> features, GameObject parent)
        {
            // Draw all room feature prefabs, excluding the south doors
            foreach (RoomFeatureDungeon roomFeature in features.Where(rf => !(rf is SouthDoor)))
            {
                Place(roomFeature, parent);
            }
        }

        /// <summary>
        /// A path that loads a Transform sets DungeonCamera's local position from that transform's
        /// position and its rotation from its rotation. An empty path, or a failed load (which is
        /// logged), falls back to local zero turned 180 degrees about y.
        /// </summary>
        private void MoveCamera(string targetPath)
        {
            GameObject entranceGameObject = GameObject.Find("Entrance");
            room.GetCamera().Apply(entranceGameObject);

            if (!string.IsNullOrEmpty(targetPath))
            {
                var targetTransform = Resources.Load<Transform>(targetPath);

                if (targetTransform != null)
                {
                    entranceGameObject.transform.Find("DungeonCamera").transform.localPosition = targetTransform.position;
                    entranceGameObject.transform.Find("DungeonCamera").transform.rotation = targetTransform.rotation;
                    return;
                }

                Debug.LogError($"Could not load resource for overriding dungeon camera transform (most likely, prefab was not found so check the name): {targetPath}");
            }

            entranceGameObject.transform.Find("DungeonCamera").transform.localPosition = Vector3.zero;
            entranceGameObject.transform.Find("DungeonCamera").transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        /// <summary>
        /// Adds one light per focus. The local named intensity sets the range, so a room 10 by 15
        /// gives range 15. Library rooms multiply the light's own intensity by 5.
        /// </summary>
        private void AddAmbientLighting()
        {
            var lightFoci = room.FindRoomFoci();
            float intensity = Mathf.Max(room.width, room.length);

            float multiplier = 1;

            if (room.RoomType is Library)
                multiplier *= 5;

            foreach (Vector3 focus in lightFoci)
            {
                Light ambientLight = ((GameObject)Instantiate(Resources.Load("Library/Props/Lighting/AmbientLight"), focus, Quaternion.identity, container.transform)).GetComponent<Light>();
                ambientLight.intensity = ambientLight.intensity * multiplier;
                ambientLight.range = intensity;
            }
        }

        public static void ClearLogConsole()
        {
        }

        /// <summary>
        /// A missing prefab is logged and returns null without placing any children. Any exception
        /// is caught, logged with the prefab path, and also returns null.
        /// </summary>
        private GameObject Place(RoomFeatureDungeon rf, GameObject parent)
        {
            try
            {
                // Instantiate prefab
                UnityEngine.Object obj = Resources.Load(rf.prefab);

                if (obj == null)
                {
                    DLogger.Error(539, $"Could not find a prefab by the name of \"{rf.prefab}\" for {rf}, connected to the {nameof(GameObject)} {parent.GetHierarchyAsString()}.", ProcessTag.RoomUnityRendering);
                    return null;
                }

                GameObject go = (GameObject)Instantiate(obj);
                go.name = rf.name + $"[[{rf.floorspaceID}]]__{rf.x}x, {rf.z}z";
                go.AddComponent<RoomFeatureWrapper>().Init(rf, room.width, room.height, room.length);
                rf.ID = go.GetInstanceID();
                rf.gameObject = go;

                // Scan children
                var children = rf.children.ToList();
                var serchableComponent = go.GetComponentsInChildren<NestedSearchableDefinition>();
                // A lootable prefab with NestedSearchableDefinition components stops being
                // searchable itself. Each definition becomes a searchable child with the parent's
                // loot chance, trap chance and description. These children point at objects
                // already inside the prefab, so shouldPlace is false.
                if (rf.lootChance > 0 && serchableComponent.Length > 0)
                {
                    room.searchables.Remove(rf);

                    foreach (var definition in serchableComponent)
                    {
                        var nestedDungeonRoomFeature = new RoomFeatureDungeon("", RoomFeatureType.NestedSearchable);
                        nestedDungeonRoomFeature.name = rf.name ?? "";
                        nestedDungeonRoomFeature.gameObject = definition.gameObject;
                        nestedDungeonRoomFeature.Extents = RoomFeatureExtentsCache.Instance.ComputeExtentsOfGameObject(definition.gameObject);
                        nestedDungeonRoomFeature.lootChance = rf.lootChance;
                        nestedDungeonRoomFeature.trapChance = rf.trapChance;
                        nestedDungeonRoomFeature.clickDescription = rf.clickDescription;
                        nestedDungeonRoomFeature.shouldPlace = false;
                        nestedDungeonRoomFeature.parent = rf;
                        rf.children.Add(nestedDungeonRoomFeature);

                        room.searchables.Add(nestedDungeonRoomFeature);
                        room.roomFeatures.Add(nestedDungeonRoomFeature);
                        definition.gameObject.AddComponent<RoomFeatureWrapper>().Init(nestedDungeonRoomFeature, room.width, room.height, room.length);
                    }
                }

                PlaceObject(go, rf, parent);

                // Recurse
                foreach (RoomFeatureDungeon child in children)
                {
                    if (child.shouldPlace)
                        Place(child, go);
                }

                return go;
            }
            catch (Exception ex)
            {
                Debug.LogError($"Couldn't find the asset at {rf.prefab}");
                Debug.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// The stored transform is applied while go has no parent. Parenting with
        /// worldPositionStays false then keeps those values as the local offset from parent.
        /// </summary>
        private void PlaceObject(GameObject go, RoomFeatureDungeon rf, GameObject parent)
        {
            // Set world transform
            rf.worldTransform.Apply(go);

            // Set parent
            go.transform.SetParent(parent.transform, false);

            // Add world transform in name
            go.name = $"{go.name} ({rf.worldTransform.position.x},{rf.worldTransform.position.y},{rf.worldTransform.position.z})";

            // A child feature with no loot chance has every renderer's object tagged Invisible.
            // Top-level features keep their tags.
            if (rf.parent != null)
            {
                foreach (var renderer in go.transform.GetComponentsInChildren<Renderer>())
                {
                    if (rf.lootChance <= 0)
                        renderer.tag = "Invisible";
                }
            }
        }

        /// <summary>
        /// Builds a ProBuilder cube with the named material on every face. The cube is wrapped in a
        /// holder at position, and the sign of position.x names it West, East or Back. Only Back
        /// gets no 0.5 shift along x.
        /// </summary>
        private GameObject DrawWall(Vector3 shape, Vector3 position, string material)
        {
            // Create wall
            pb_Object wall = pb_ShapeGenerator.CubeGenerator(shape);
            UnityEngine.Material material2 = Resources.Load("Materials/" + material, typeof(UnityEngine.Material)) as UnityEngine.Material;
            foreach (pb_Face face in wall.faces)
            {
                face.material = material2;
                face.uv.anchor = pb_UV.Anchor.LowerLeft;
            }
            wall.ToMesh();
            wall.Refresh();

            // Create container
            GameObject wallContainer = new GameObject();
            wall.transform.SetParent(wallContainer.transform);
            float offset = .5f;
            if (position.x > 0)
            {
                wallContainer.name = "Wall West";
            }
            if (position.x < 0)
            {
                wallContainer.name = "Wall East";
            }
            if (position.x == 0)
            {
                wallContainer.name = "Wall Back";
                offset = 0;
            }
            // The holder is still at the origin here, so these values become the cube's local
            // offset inside it.
            wall.transform.position = new Vector3(offset, room.height / 2, 0);
            wallContainer.transform.SetParent(container.transform, false);
            wallContainer.transform.position = position;
            return wall.gameObject;
        }

        /// <summary>
        /// Only draws the back wall on a room is of type Stairway
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="length"></param>
        /// <param name="material"></param>
        private void DrawBackWallStairs(float width, float height, float length, string material, bool isExit, float stairwellWidth = 2)
        {
            // With width 10 and the default opening of 2, each block is 4 wide and 5 deep, and the
            // holders sit at x -3.5 and 2.5. After the 0.5 shift the blocks span -5 to -1 and 1 to
            // 5, leaving the opening -1 to 1 behind z = -length/2.
            var shape = new Vector3(width / 2 - stairwellWidth / 2, 2 * height, width / 2);
            var frontWallWidth = (width - stairwellWidth) / 4;
            var pos = new Vector3(-width / 2 - 0.5f, 0f, -length / 2 - width / 4);
            var pos1 = pos + Vector3.right * frontWallWidth;
            var pos2 = pos + Vector3.right * (width - frontWallWidth);

            var leftWall = DrawWall(shape, pos1, material);
            var rightWall = DrawWall(shape, pos2, material);

            var walls = new List<GameObject>() { leftWall, rightWall };
            walls.ForEach(wall => { wall.AddComponent<BoxCollider>(); wall.AddComponent<StainProjectionTarget>(); });

            if (isExit)
            {
                // The closing wall is as wide as the opening and 3 units past the back. At x = 0,
                // DrawWall names it Wall Back.
                float wallDisplacementBeyondRoom = 3;
                DrawWall(new Vector3(stairwellWidth, 2 * height, 1), new Vector3(0, height / 2, -length / 2 - 0.5f - wallDisplacementBeyondRoom), material);
            }
        }

        private void DrawFloor(float width, float length, float extraLength, string material)
        {
            // Create floor
            pb_Object floor = pb_ShapeGenerator.CubeGenerator(new Vector3(width, 1, length + extraLength));
            UnityEngine.Material floorMaterial = Resources.Load("Materials/" + material, typeof(UnityEngine.Material)) as UnityEngine.Material;
            foreach (pb_Face face in floor.faces)
            {
                face.material = floorMaterial;
                face.uv.anchor = pb_UV.Anchor.LowerLeft;
            }
            floor.ToMesh();
            floor.Refresh();
            floor.transform.position = new Vector3(0f, -2.5f, extraLength / 2);
            floor.transform.SetParent(container.transform, true);

            // Create container
            var floorContainer = new GameObject();
            floor.transform.SetParent(floorContainer.transform);
            floor.transform.position = new Vector3(0, 0.5f, extraLength / 2);
            floorContainer.transform.SetParent(container.transform, false);
            floorContainer.transform.position = new Vector3(0, -1, 0);
            floorContainer.name = "Floor";
        }

        private void DrawCeiling(float width, float height, float length, string material, Vector3 offset, bool isArched = false)
        {
            if (isArched)
                DrawArchedCeiling(width, height, length, material, offset);
            else
                DrawFlatCeiling(width, height, length, material, offset);
        }

        private void DrawFlatCeiling(float width, float height, float length, string material, Vector3 offset)
        {
            // Create ceiling
            pb_Object ceiling = pb_ShapeGenerator.CubeGenerator(new Vector3(width, 1, length));
            UnityEngine.Material ceilingMaterial = Resources.Load<UnityEngine.Material>("Materials/" + material);
            foreach (pb_Face face in ceiling.faces)
            {
                face.material = ceilingMaterial;
                face.uv.anchor = pb_UV.Anchor.LowerLeft;
            }
            ceiling.ToMesh();
            ceiling.Refresh();

            // Create container
            GameObject ceilingContainer = new GameObject();
            ceiling.transform.SetParent(ceilingContainer.transform);
            // The length passed in already includes extraLength, and offset shifts it to match the
            // walls. The slab spans y from height to height + 1.
            ceiling.transform.position = new Vector3(0, 0.5f, 0) + offset;
            ceilingContainer.transform.SetParent(container.transform, false);
            ceilingContainer.transform.position = new Vector3(0, height, 0);
            ceilingContainer.name = "Ceiling";
        }

        private void DrawArchedCeiling(float width, float height, float length, string material, Vector3 offset)
        {
            // The divisions run left to right. Width 10 and height 5 give atan(0.25) ≈ 0.245 rad,
            // cos ≈ 0.970 and a radius of about 10.31.
            var thetaAngle = Mathf.Atan(height / width / 2);
            var radius = width / Mathf.Cos(thetaAngle);
            pb_Object ceiling = pb_ShapeGenerator.ArchGenerator(180, radius, 1, length, 20);
            UnityEngine.Material ceilingMaterial = Resources.Load<UnityEngine.Material>("Materials/" + material);
            foreach (pb_Face face in ceiling.faces)
            {
                face.material = ceilingMaterial;
                face.uv.anchor = pb_UV.Anchor.LowerLeft;
            }
            ceiling.ToMesh();
            ceiling.Refresh();

            // Create container
            GameObject ceilingContainer = new GameObject();
            ceiling.transform.SetParent(ceilingContainer.transform);
            ceilingContainer.transform.SetParent(container.transform, false);
            ceilingContainer.name = "Ceiling";
            // With length = room length + 3, this z plus offset's 1.5 gives -roomLength/2, the
            // back edge.
            var ceilingZ = -length / 2;
            // For width 10, height 5 and radius 10.31: sqrt(106.3 - 25) ≈ 9.01, so ceilingY ≈
            // -9.01 + 6 = -3.01.
            var ceilingY = -Mathf.Sqrt(radius * radius - width * width / 4) + height + 1;
            ceilingContainer.transform.position = new Vector3(0, ceilingY, ceilingZ) + offset;
            var archedData = ceilingContainer.AddComponent(typeof(ArchedCeilingData)) as ArchedCeilingData;
            // With the numbers above this is -10.31 + 6 + 3.01 ≈ -1.30.
            archedData.yOffsetToHeighestPointOnArch = -radius + height + 1 - ceilingY;
        }
    }
}
