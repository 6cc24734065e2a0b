/*
 * Runs the mage-tower building scene: it lays out one tile per tower room on a grid, keeps buyable
 * empty slots around the owned rooms, and handles buying, building, selling and entering rooms.
 * Awake calls SetUpInternal, which clears the tile list and wall constructor, registers the
 * singleton and its listeners once, builds a tile for each room, then refreshes costs, bonuses,
 * HUD and music and pans the camera. Subscribe adds tiles to a static list that lookups, bonus
 * recalculation and sell checks scan. The static entry points reach the scene through the instance
 * field, so they only work while a set-up scene is open.
 */
using Archmage.ChunkyMageTower;
using Archmage.ChunkyMageTower.ChooseRoomPopup;
using Archmage.ChunkyMageTower.SceneLevel;
using Archmage.GameSaveSystems;
using Archmage.Tower.ChunkyMageTower;
using Code.UI.MageTowerUI;
using DarkTonic.MasterAudio;
using Defiance;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Archmage
{
    public class SceneChunkyMageTower : Scene
    {
        /// <summary>
        /// The tower being shown; it outlives the scene, and when it is still null at setup a demo
        /// tower is built instead.
        /// </summary>
        public static MageTower MageTower;

        /// <summary>
        /// Every tile now on the grid, owned rooms and empty growers alike; filled only through
        /// Subscribe, emptied at each setup and trimmed by RemoveChunkHelper.
        /// </summary>
        private static List<ChunkHelper> chunkHelpers = new List<ChunkHelper>();

        private const int squareSize = 512;

        private const int offsetX = 256;

        private const int offsetY = 256;

        private const int wallWidth = 64;

        private const int floorHeight = 64;

        private const int maxSize = 44000;

        /// <summary>
        /// Grid pitch for tile placement; with the 256 offsets, cell (1, -2) lands at anchored
        /// position (1*576+256, -2*576+256) = (832, -896).
        /// </summary>
        private const int gridSizeX = 576;

        private const int gridSizeY = 576;

        private const int edgeOffsetX = 544;

        private const int edgeOffsetY = 544;

        /// <summary>
        /// Inclusive bounds checked by validPosition: growers may appear only for x in -7..7 and y
        /// in -15..15.
        /// </summary>
        private const int towerMaxWidth = 7;

        private const int towerMaxHeight = 15;

        [GetByTag("MageTowerHUD")]
        [SerializeField]
        public MageTowerHUD HUD;

        [SerializeField]
        public DragMover DragController;
        
        [SerializeField]
        public GameObject EditLayerPrefab;
        [SerializeField]
        public GameObject CornerInner;
        [SerializeField]
        public GameObject CornerOuter;
        [SerializeField]
        public GameObject WallInner;
        [SerializeField]
        public GameObject WallOuter;
        [SerializeField]
        public GameObject FloorInner;
        [SerializeField]
        public GameObject FloorOuter;
        
        [SerializeField] public GameObject ForegroundCanvas;
        
        [SerializeField]
        public ChunkyMageTowerIconProvider IconProvider;

        [SerializeField]
        public MageTowerConstructor Constructor;

        [FormerlySerializedAs("undergroundWallColor")]
        [SerializeField]
        public Color UndergroundWallColor;

        [SerializeField]
        public TowerNameUI towerNameUi;
        [SerializeField]
        public GameObject FoundationTextBox;
        [SerializeField]
        public TextMeshProUGUI currentFoundationText;

        /// <summary>
        /// Set by OneTimeOnlySetup and cleared by CloseInternal; the static accessors dereference
        /// it without a null check, except SetUp and IsRunning.
        /// </summary>
        private static SceneChunkyMageTower instance;
        [SerializeField] public GameObject TowerHolder;
        [SerializeField]
        public GameObject TowerWallBackground;

        [SerializeField]
        public TowerLocationBackground TowerLocationBackground;

        private void Awake()
        {
            SetUpInternal();
        }

        /// <summary>
        /// Rebuilds the open scene from MageTower; does nothing when no scene is running.
        /// </summary>
        public static void SetUp()
        {
            if (instance != null)
            {
                instance.SetUpInternal();
            }
        }
        
        /// <summary>
        /// The guard keeps the time and mode listeners from being added again on later rebuilds of
        /// the same open scene.
        /// </summary>
        private void OneTimeOnlySetup()
        {
            if (instance != null)
            {
                return;
            }
            instance = this;
            Messenger<float>.AddListener(Events.PassHours, OnPassTimeLocally);
            HUD.OnChangeMode += OnChangeMode;
        }

        /// <summary>
        /// The hours passed are ignored; the background is set from the game's current time.
        /// </summary>
        private void OnPassTimeLocally(float hours = 0)
        {
            TowerLocationBackground.SetTime(Game.Instance.Now);
        }

        /// <summary>
        /// Builds the whole grid from the model; each rebuild starts from an empty tile list,
        /// constructor and grid slots, so running it twice does not stack tiles.
        /// </summary>
        private void SetUpInternal()
        {
            chunkHelpers.Clear();
            Constructor.Clear();
            OneTimeOnlySetup();
            if (MageTower == null)
            {
                MageTower = PrepareDemo();
            }

            TowerLocationBackground.Setup();
            MageTowers.ParseRoomTypesOwned();

            MageTower.TowerGridSlots?.Clear();
            TowerWallBackground.transform.DestroyAllChildren();
            TowerHolder.transform.DestroyAllChildren();

            var stopwatch = Stopwatch.StartNew();
            // Each instantiated room also calls CheckSiblings, so growers around it are spawned
            // during this loop.
            foreach (TowerRoom owned in MageTower.TowerRooms)
            {
                InstantiateGridOption(owned.X, owned.Y, owned.RoomType);
            }
            Debug.Log("Took how long: "+stopwatch.ElapsedMilliseconds);
            stopwatch.Stop();

            // The scene always opens in play mode, so every tile and the foundation box are reset
            // to that state.
            OnChangeMode(MageTowerMode.PlayMode);
            HUD.EditMode = false;
            UpdateRequirements();
            UpdateTowerOptions();
            UpdateTowerBonuses();
            StartTowerPlaylist();
            UpdateGUI();

            PlayStartAnimation();

            // A demo tower is not tied to the player's location, so time and location audio are
            // only set for a real one.
            if (!MageTower.IsDemo)
            {
                TowerLocationBackground.SetTime(Game.Instance.Now);
                Location curLocation = Game.Instance.player.currentLocation.GetTopLevelLocation();
                Messenger<Location>.Broadcast(Events.PlayLocationAudio, curLocation);
            }
        }

        protected override void InitializeInternal()
        {
            sceneName = "MageTower";
        }

        public override void UpdateGUI()
        {
            towerNameUi.Setup(MageTower);
            if (currentFoundationText != null)
            {
                // Shows the grounding total of the current rooms while the foundation box is
                // visible in edit mode.
                currentFoundationText.text = "Foundation: " + MageTower.GetTowerGrounding();
            }
            UpdateTowerOptions();
            HUDController.Instance?.SetLocationTitleToCurrentPlayerLocation();
            InventorySystemWindow.RefreshShowingInventories();
        }

        public async void PlayStartAnimation()
        {
            // The camera is placed at height 13 and then panned down to height 3, with a duration
            // argument of 3.
            DragController.SetPosition(new Vector3(3, 13, -10f));
            await DragController.MoveToAsync(new Vector3(3, 3, -10f),3).DLogMultithreadedExceptions();
        }

        /// <summary>
        /// Clearing instance makes IsRunning false and lets the next opened scene register itself
        /// and its listeners again.
        /// </summary>
        protected override void CloseInternal()
        {
            base.CloseInternal();
            instance = null;
        }

        /// <summary>
        /// Visits the world location at the tower's coordinates if one exists; the switch to the
        /// hex map happens either way.
        /// </summary>
        public override void MenuOptionLeave(object payload = null)
        {
            var key = new Vector2Int(MageTower.X, MageTower.Y);
            if (Game.Instance.world.locationDictionary.TryGetValue(key, out Location location))
            {
                Game.Instance.player.Visit(location);
            }
            HUDController.Instance.ChangeSceneSetup(SceneSetup.HexMap);
        }
        
        private MageTower PrepareDemo()
        {
            DataLoader.LoadMageTowerOptions();
            return new MageTower(true);
        }

        /// <summary>
        /// Resetting each room's stored cost to 0 means a later sale refunds the current new-room
        /// price instead of a stored one (see SellClicked).
        /// </summary>
        private void OnChangeMode(MageTowerMode mode)
        {
            foreach (ChunkHelper chunkHelper in chunkHelpers)
            {
                chunkHelper.OnChangeMode(MageTower, mode);
                if (chunkHelper.Owned != null)
                {
                    chunkHelper.Owned.Room.cost = 0;
                }
            }

            if (mode == MageTowerMode.EditMode)
            {
                FoundationTextBox.SetActive(true);
            }
            else
            {
                FoundationTextBox.SetActive(false);
            }
        }

        private async void onChunkPurchase(ChunkHelper helper)
        {
            if (!MageTower.IsDemo)
            {
                MasterAudio.PlaySoundAndForget("UI_Tower_Build_Structure");
            }
            await onChunkPurchaseAsync(helper).DLogMultithreadedExceptions();
        }

        /// <summary>
        /// The price is read at purchase time; if the tower cannot pay, an error is logged and the
        /// grid is left as it was.
        /// </summary>
        private async Task onChunkPurchaseAsync(ChunkHelper helper)
        {
            int cost = MageTower.GetNewRoomGoldCost(helper.X, helper.Y);
            if (!MageTower.SpendGold(cost))
            {
                DLogger.Error(884, "Attempted to spend more gold than there was available");
                return;
            }

            // Remembered so ReplaceLastBuild can later swap this freshly bought slot for another
            // room type.
            lastBuildX = helper.X;
            lastBuildY = helper.Y;
            var newObject = ReplaceWith(helper, "RoomEmpty");
            await PanCameraTo(newObject);
        }

        private async Task PanCameraTo(GameObject helper)
        {
            await DragController.MoveToAsync(helper, 1f);
        }

        /// <summary>
        /// Swaps a tile for a new room of the given type and returns the new tile's GameObject
        /// after all derived state is refreshed.
        /// </summary>
        GameObject ReplaceWith(ChunkHelper helper, string withRoom)
        {
            // The new tile takes the old sibling index so draw order among tiles stays the same.
            int siblingBefore = helper.transform.GetSiblingIndex();
            RemoveChunkHelper(helper);

            // Must run before instantiation, because InstantiateGridOption reads the room at these
            // coordinates to set up the owned tile.
            MageTower.GetFreeRoom(withRoom, helper.X, helper.Y);
            Component newRoom = InstantiateGridOption(helper.X, helper.Y, withRoom, showAnimation: true);
            newRoom.transform.SetSiblingIndex(siblingBefore);

            CheckSiblings(helper.X, helper.Y);
            UpdateRequirements();
            UpdateTowerOptions();
            UpdateTowerBonuses();
            UpdateGUI();
            return newRoom.gameObject;
        }

        /// <summary>
        /// Sells away an owned tile and returns its cell to the growable state.
        /// </summary>
        void RemoveChunk(ChunkHelper helper)
        {
            RemoveChunkHelper(helper);

            // Neighbours are checked first so growers that touched only this room are removed; the
            // cell itself is then checked and gets a grower again if other rooms still touch it.
            CheckSiblings(helper.X, helper.Y);
            ShowOrHideBuyableHelper(helper.X, helper.Y);
            MageTower.RemoveRoom(helper.X, helper.Y);
            // Runs once the room is gone, so walls are redrawn with an empty centre cell.
            RenderSurroundingWalls(helper);
            
            UpdateRequirements();
            UpdateTowerOptions();
            UpdateTowerBonuses();
            MageTower.GetInventory().HandleInventoryShrinking();
            UpdateGUI();

            if (!MageTower.IsDemo)
            {
                MasterAudio.PlaySoundAndForget("UI_Tower_Destroy_Structure");
            }
        }

        /// <summary>
        /// Detaches a tile from both the view and the model: room logic torn down, room and visited
        /// flag cleared, GameObject destroyed and the tile dropped from the list. Unity's Destroy
        /// takes effect at the end of the frame, but the list removal is immediate.
        /// </summary>
        void RemoveChunkHelper(ChunkHelper helper)
        {
            helper.Owned?.TearDown();
            MageTower.RemoveRoom(helper.X, helper.Y);
            Destroy(helper.transform.gameObject);
            chunkHelpers.Remove(helper);
            MageTower.RemoveVisited(helper.X, helper.Y);
        }

        /// <summary>
        /// Refreshes every tile: growers get their current gold price and grounding requirement,
        /// and tiles at ground level or below are marked as giving one grounding before each tile
        /// redraws.
        /// </summary>
        void UpdateRequirements()
        {
            foreach (ChunkHelper chunkHelper in chunkHelpers)
            {
                if (chunkHelper is ChunkHelperUnOwned unOwned)
                {
                    unOwned.Cost = MageTower.GetNewRoomGoldCost(unOwned.X, unOwned.Y);
                    unOwned.RequiresGrounding = MageTower.GetGroundingRequired(unOwned.X, unOwned.Y);
                }
                if (chunkHelper.Y <= 0)
                {
                    chunkHelper.ProvidesGrounding = 1;
                }
                chunkHelper.UpdateTile(MageTower);
            }
        }
        
        void UpdateTowerOptions()
        {
            HUD.ShowLegacy(MageTower);
        }

        /// <summary>
        /// Bonuses are rebuilt from scratch each time, so clearing first keeps repeated calls from
        /// adding duplicates.
        /// </summary>
        void UpdateTowerBonuses()
        {
            if (MageTower.bonuses == null) MageTower.bonuses = new List<MageTowerBonus>();
            MageTower.bonuses.Clear();

            foreach (ChunkHelper chunkHelper in GetTowerTiles())
            {
                ChunkHelperOwned owned = chunkHelper.GetComponent<ChunkHelperOwned>();
                if (owned != null)
                {
                    owned.ApplyBonuses(MageTower);
                }
            }
        }

        void StartTowerPlaylist()
        {
            TowerPlaylistController.OnTowerEnter(MageTower);
        }

        public static Transform GetRootUI()
        {
            return instance.HUD.transform.parent;
        }
        
        public static Transform GetForeground()
        {
            return instance.ForegroundCanvas.transform;
        }

        /// <summary>
        /// Re-evaluates the four orthogonal neighbours of a cell, not the diagonals.
        /// </summary>
        void CheckSiblings(int x, int y)
        {
            ShowOrHideBuyableHelper(x - 1, y);
            ShowOrHideBuyableHelper(x + 1, y);
            ShowOrHideBuyableHelper(x, y - 1);
            ShowOrHideBuyableHelper(x, y + 1);
        }

        /// <summary>
        /// Only empty, in-bounds cells are handled. The visited flag records that a grower exists
        /// there: an unvisited cell touching a room gets one, and a visited cell touching no room
        /// loses it. For example, removing the only room at (0,0) makes the grower at (1,0) lose
        /// its last neighbour, so it is removed.
        /// </summary>
        void ShowOrHideBuyableHelper(int x, int y)
        {
            if (MageTower.GetRoom(x, y) == null && validPosition(x, y))
            {
                bool visited = MageTower.HasVisited(x, y);
                if (!visited && HasRoomAround(x, y))
                {
                    MageTower.AddVisited(x, y);
                    InstantiateGridOption(x, y, "RoomGrower");
                }
                else if(visited && !HasRoomAround(x,y))
                {
                    var chunkHelper = GetChunkAt(x, y, false);
                    RemoveChunkHelper(chunkHelper);
                    MageTower.RemoveVisited(x, y);
                }
            }
        }

        bool validPosition(int x, int y)
        {
            if (x < -towerMaxWidth) return false;
            if (x > towerMaxWidth) return false;
            if (y < -towerMaxHeight) return false;
            if (y > towerMaxHeight) return false;

            return true;
        }

        /// <summary>
        /// Looks at the four neighbour cells in the tower model, not at the tile list, so growers
        /// never count as rooms.
        /// </summary>
        bool HasRoomAround(int x, int y)
        {
            bool hasRoom = false;
            if (MageTower.GetRoom(x, y - 1) != null)
            {
                hasRoom = true;
            }
            else if (MageTower.GetRoom(x - 1, y) != null)
            {
                hasRoom = true;
            }
            else if (MageTower.GetRoom(x + 1, y) != null)
            {
                hasRoom = true;
            }
            else if (MageTower.GetRoom(x, y + 1) != null)
            {
                hasRoom = true;
            }

            return hasRoom;
        }

        /// <summary>
        /// Uses GetChunkAt with its default of owned tiles only, so growers are left out of the
        /// neighbours returned.
        /// </summary>
        private List<ChunkHelper> GetNeighborChunks(int x, int y)
        {
            List<ChunkHelper> neighbors = new List<ChunkHelper>();

            ChunkHelper helperLeft = GetChunkAt(x-1, y);
            ChunkHelper helperRight = GetChunkAt(x + 1, y);
            ChunkHelper helperUp = GetChunkAt(x, y-1);
            ChunkHelper helperDown = GetChunkAt(x, y+1);
            
            if(helperLeft != null) neighbors.Add(helperLeft);
            if(helperRight != null) neighbors.Add(helperRight);
            if(helperUp != null) neighbors.Add(helperUp);
            if(helperDown != null) neighbors.Add(helperDown);

            return neighbors;
        }

        public static async void EnterRoom(ChunkHelper chunkHelper)
        {
            await instance.EnterRoomAsync(chunkHelper).DLogMultithreadedExceptions();
        }
        
        /// <summary>
        /// Expects the tile to carry a ChunkHelperOwned; the popup lists the room's entry options
        /// and the call waits until it is closed, without reading a result here.
        /// </summary>
        private async Task EnterRoomAsync(ChunkHelper chunkHelper)
        {
            ChunkHelperOwned owned = chunkHelper.GetComponent<ChunkHelperOwned>();

            List<ItemRendererData> data = new List<ItemRendererData>();
            
            List<ItemRendererData> options = owned.AddOptionsOnEntering(MageTower);
            if (options != null)
            {
                data.AddRange(options);
            }
            

            ChooseRoomActionPopup popup = (ChooseRoomActionPopup)MageTowerPopups.ShowChooseRoomActions(instance.HUD.GetComponent<RectTransform>(), data);

            var title = owned.GetTitle();
            var description = owned.GetDescription();

            Messenger<string>.Broadcast(Events.PlaySound, "UI_Tower_RoomOptions");

            popup.SetupRoomActionPopup(title, description);
            await popup.AwaitResult();
        }
        
        public static async void EnterRoomType(ChunkHelperOwned chunkHelperOwned)
        {

            await instance.EnterRoomTypeAsync(chunkHelperOwned).DLogMultithreadedExceptions();
        }

        /// <summary>
        /// Same flow as EnterRoomAsync but with the room type's options and no opening sound.
        /// </summary>
        private async Task EnterRoomTypeAsync(ChunkHelperOwned chunkHelperOwned)
        {
            List<ItemRendererData> data = new List<ItemRendererData>();
            
            List<ItemRendererData> options = chunkHelperOwned.AddOptionsOnEnteringType(MageTower);
            if (options != null)
            {
                data.AddRange(options);
            }
            

            ChooseRoomActionPopup popup = (ChooseRoomActionPopup)MageTowerPopups.ShowChooseRoomActions(instance.HUD.GetComponent<RectTransform>(), data);

            var title = chunkHelperOwned.GetTitle();
            var description = chunkHelperOwned.GetDescription();
            popup.SetupRoomActionPopup(title, description);
            await popup.AwaitResult();
        }
        
        /// <summary>
        /// Creates the prefab for a room type under TowerHolder, positions and sets up its tile,
        /// and returns the instance's root transform. Its closing CheckSiblings may create growers,
        /// which run this method again; the visited flag keeps a cell from getting a second grower.
        /// </summary>
        Transform InstantiateGridOption(int x, int y, string typeId, bool showAnimation = false)
        {
            GameObject newObject = Instantiate(MageTowers.GetResource(typeId), TowerHolder.transform);
            ChunkHelper chunkHelper = newObject.GetComponentInChildren<ChunkHelper>();
            chunkHelper.RootTransform.anchoredPosition = new Vector2(x * gridSizeX + offsetX, y * gridSizeY + offsetY);
            chunkHelper.Setup(MageTower, x, y);
            
            // Growers hook the purchase handler so buying one turns it into an empty room.
            if(chunkHelper is ChunkHelperUnOwned unOwned)
            {
                unOwned.OnChunkPurchase += onChunkPurchase;
            }

            ChunkHelperOwned owned = chunkHelper.Owned;
            if (owned != null)
            {
                owned.Setup(chunkHelper, MageTower.GetRoom(x, y));
                UpdateChunkBackground(y, chunkHelper, owned);
                // Rooms at ground level and above are drawn white; underground rooms get the
                // underground tint.
                if (y >= 0)
                {
                    chunkHelper.SetForegroundColor(Color.white);
                    chunkHelper.SetLadderColor(Color.white);
                }
                else
                {
                    chunkHelper.SetForegroundColor(UndergroundWallColor);
                    chunkHelper.SetLadderColor(UndergroundWallColor);
                }
                // Each owned room gets an edit layer wired to the sell handler; it starts hidden
                // and is stored on the tile as EditGameObject.
                GameObject editLayerGO = Instantiate(EditLayerPrefab, newObject.transform);
                ChunkEditLayer editLayer = editLayerGO.GetComponentInChildren<ChunkEditLayer>();
                editLayer.Setup(chunkHelper, this);
                editLayer.OnClickSell += SellClicked;
                
                editLayerGO.SetActive(false);
                chunkHelper.EditGameObject = editLayerGO;

                if (showAnimation)
                {
                    owned.PlayBuildAnimation();
                }
                
                RenderSurroundingWalls(chunkHelper);
            }

            
            // A new tile copies the HUD's current mode so it matches the tiles already shown.
            chunkHelper.OnChangeMode(MageTower, HUD.EditMode ? MageTowerMode.EditMode : MageTowerMode.PlayMode);

            CheckSiblings(x, y);
            
            return newObject.transform;
        }

        /// <summary>
        /// Only acts when the room has no background sprite name yet; it saves a default name on
        /// the room, so later calls for the same room skip this, and the underground tint is used
        /// only for y &lt; 0.
        /// </summary>
        private void UpdateChunkBackground(int y, ChunkHelper chunkHelper, ChunkHelperOwned owned)
        {
            Color color = Color.white;
            if (String.IsNullOrEmpty(owned.Room.BackgroundSpriteName))
            {
                if (y < 0)
                {
                    owned.Room.BackgroundSpriteName = "defaultUnderground";
                }
                else
                {
                    owned.Room.BackgroundSpriteName = "default";
                }

                if (y < 0)
                {
                    color = UndergroundWallColor;
                }
                var sprite = ChunkyMageTowerIconProvider.GetIcon(owned.Room.BackgroundSpriteName, IconProvider);
                chunkHelper.SetBackground(sprite, color);
            }
        }

        /// <summary>
        /// A stored cost of 0, which OnChangeMode sets on every owned room, means the refund is the
        /// current price for a new room at that cell; otherwise the stored cost is refunded.
        /// </summary>
        void SellClicked(ChunkHelper obj)
        {
            int cost;
            if (obj.Owned.Room.cost == 0)
            {
                cost = MageTower.GetNewRoomGoldCost(obj.X, obj.Y);
            }
            else
            {
                 cost = obj.Owned.Room.cost;
            }
            MageTower.GainGold(cost);
            RemoveChunk(obj);
        }

        /// <summary>
        /// Allows a sale only if three checks pass in order: another room sits at ground level (y =
        /// 0), the grounding of the remaining rooms covers every tile's requirement, and all
        /// remaining tiles still connect to a ground-level tile.
        /// </summary>
        public bool CanSell(ChunkHelper obj)
        {
            Debug.Log("Sell click: " + obj);

            var room = MageTower.GetRoom(obj.X, obj.Y);
            bool foundFloorRoom = false;
            foreach (var tower in MageTower.TowerRooms)
            {
                if (tower != room && tower.Y == 0)
                {
                    foundFloorRoom = true;
                    break;
                }
            }

            var towerTiles = GetTowerTiles();
            // A copy of the room list without the sold room, so grounding is measured as if the
            // sale had happened while the model stays unchanged.
            var nextTiles = MageTower.TowerRooms.ToList();
            nextTiles.Remove(obj.Owned.Room);

            if (!foundFloorRoom)
            {
                Player.Log("Unable to sell, must have at least one ground entrance");
                return false;
            }

            if (!IsTowerSupported(towerTiles, obj, MageTower.GetTowerGrounding(nextTiles)))
            {
                Player.Log("Unable to sell, tower needs a certain amount of foundation");
                return false;
            }

            if (!TowerGrounded(towerTiles, obj))
            {
                Player.Log("Unable to sell, all parts must connect to at least one ground entrance");
                return false;
            }
            
            return true;
        }

        private List<ChunkHelper> GetTowerTiles()
        {
            // Compares exact types, so only tiles whose type is ChunkHelperUnOwned itself are left
            // out.
            return chunkHelpers.Where(x => x.GetType() != typeof(ChunkHelperUnOwned)).ToList();
        }

        /// <summary>
        /// Fails as soon as any tile needs more grounding than the given total.
        /// </summary>
        bool IsTowerSupported(List<ChunkHelper> towerChunks, ChunkHelper omittedChunk, int grounding)
        {
            foreach (ChunkHelper towerChunk in towerChunks)
            {
                if (MageTower.GetGroundingRequired(towerChunk.X, towerChunk.Y) > grounding)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Breadth-first search over owned tiles from the first ground-level tile other than the
        /// omitted one. The omitted tile is put in finished first, so the search never passes
        /// through it yet is still counted. With four tiles including the omitted one, reaching the
        /// other three gives finished = 4 and passes; if one is cut off, finished = 3 &lt; 4 and
        /// the check fails.
        /// </summary>
        bool TowerGrounded(List<ChunkHelper> towerChunks, ChunkHelper omittedChunk)
        {
            ChunkHelper ground = towerChunks.FirstOrDefault(x => x.Y == 0 && x != omittedChunk);
            if (ground == null)
            {
                return false;
            }

            var toTest = new List<ChunkHelper> {ground};
            var finished = new List<ChunkHelper> {omittedChunk};

            while (toTest.Count > 0)
            {
                ChunkHelper current = toTest.First();
                toTest.Remove(current);
                if (!finished.Contains(current))
                {
                    finished.Add(current);
                    var neigh = GetNeighborChunks(current.X, current.Y);
                    foreach (ChunkHelper towerChunk in neigh)
                    {
                        toTest.Add(towerChunk);
                    }
                }
            }

            if (towerChunks.Count > finished.Count)
            {
                return false;
            }

            return true;
        }

        public static async void GearClicked(ChunkHelper obj)
        {
            if (!MageTower.IsDemo)
            {
                MasterAudio.PlaySoundAndForget("UI_Tower_Build_Room_Menu_Button_01");
            }
            await instance.GearClickedAsync(obj).DLogMultithreadedExceptions();
        }

        /// <summary>
        /// Gathers build options for this tile from each owned room type, shows them with rooms
        /// whose requirements are met first, and replaces the tile with the chosen type; closing
        /// without a choice changes nothing.
        /// </summary>
        private async Task GearClickedAsync(ChunkHelper chunkHelper)
        {
            List<ItemRendererData> data = new List<ItemRendererData>();
            foreach (var pair in MageTowers.roomTypesOwned)
            {
                List<BuildRoomData> options = pair.Value.GetBuildOptionsForChunk(MageTower, chunkHelper);
                if (options != null)
                {
                    data.AddRange(options);
                }
            }
            
            // List.Sort is not stable, so options that compare equal may change order.
            data.Sort(ShowBuildableRoomsFirst);

            GenericOptionListPopup popup = MageTowerPopups.ShowChooseRoom(HUD.GetComponent<RectTransform>(), data);

            await popup.AwaitResult();
            if (popup.Selected != null)
            {
                if (!MageTower.IsDemo)
                {
                    MasterAudio.PlaySoundAndForget("UI_Tower_Build_Room");
                }
                BuildRoomData selectedOption = (BuildRoomData)popup.Selected;
                ReplaceWith(chunkHelper, selectedOption.RoomType);
            }
        }

        /// <summary>
        /// Options whose requirements are met sort before those not met; every other pair,
        /// including non-BuildRoomData items, compares equal.
        /// </summary>
        private int ShowBuildableRoomsFirst(ItemRendererData x, ItemRendererData y)
        {
            var xOption = x as BuildRoomData;
            var yOption = y as BuildRoomData;
            if (xOption != null && yOption != null)
            {
                if (xOption.RequirementsMet && !yOption.RequirementsMet)
                {
                    return -1;
                }
                if (yOption.RequirementsMet && !xOption.RequirementsMet)
                {
                    return 1;
                }
                if (xOption.RequirementsMet && yOption.RequirementsMet)
                {
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Redraws the edges and corners around one cell from the model. Each shared edge is keyed
        /// by its lower cell: the left wall at x-1, the right wall at x, the ceiling above at y,
        /// the one below at y-1, and corners follow the same rule.
        /// </summary>
        void RenderSurroundingWalls(ChunkHelper owned)
        {
            int x = owned.X;
            int y = owned.Y;

            TowerRoom center = MageTower.GetRoom(x, y);
            TowerRoom left = MageTower.GetRoom(x - 1, y);
            TowerRoom right = MageTower.GetRoom(x + 1, y);
            TowerRoom up = MageTower.GetRoom(x, y + 1);
            TowerRoom down = MageTower.GetRoom(x, y - 1);
            
            Constructor.SpawnWalls(center, left, x - 1, y);
            Constructor.SpawnWalls(center, right, x, y);
            Constructor.SpawnCeilings(center, up, x, y);
            Constructor.SpawnCeilings(center, down, x, y - 1);
            
            Constructor.SpawnCorners(center, left, up, x - 1, y + 1, x - 1, y);
            Constructor.SpawnCorners(center, right, up, x + 1, y + 1, x, y);
            Constructor.SpawnCorners(center, left, down, x - 1, y - 1, x - 1, y - 1);
            Constructor.SpawnCorners(center, right, down, x + 1, y - 1, x, y - 1);
        }

        /// <summary>
        /// Returns the first tile at the coordinates in list order; with onlyConsiderOwned, a
        /// grower found first yields null even if another tile shares the cell.
        /// </summary>
        public ChunkHelper GetChunkAt(int x, int y, bool onlyConsiderOwned = true)
        {
            foreach (ChunkHelper chunkHelper in chunkHelpers)
            {
                if (chunkHelper.X == x && chunkHelper.Y == y)
                {
                    if(onlyConsiderOwned && chunkHelper is ChunkHelperUnOwned)
                    {
                        return null;
                    }

                    return chunkHelper;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a tile to the shared list that lookups and refreshes scan; nothing here stops a
        /// tile being added twice.
        /// </summary>
        public static void Subscribe(ChunkHelper helper)
        {
            chunkHelpers.Add(helper);
        }

        /// <summary>
        /// Coordinates of the last bought grower; only onChunkPurchaseAsync sets them.
        /// </summary>
        [NonSerialized]
        private int lastBuildX;
        [NonSerialized]
        private int lastBuildY;
        
        /// <summary>
        /// Looks the tile up with growers allowed, then swaps whatever sits at the last purchased
        /// cell for the given room type.
        /// </summary>
        public static void ReplaceLastBuild(string key)
        {
            var chunk = instance.GetChunkAt(instance.lastBuildX, instance.lastBuildY, false);
            instance.ReplaceWith(chunk, key);
        }

        public static bool IsRunning()
        {
            return instance != null;
        }

        /// <summary>
        /// Despite the name, returns the first tile in list order whose room has that type, not the
        /// nearest, or null if none does.
        /// </summary>
        public static ChunkHelper GetClosestOfType(string roomType)
        {
            foreach (ChunkHelper room in chunkHelpers)
            {
                if (room.Owned?.Room?.RoomType == roomType)
                {
                    return room;
                }
            }

            return null;
        }

        public MageTower GetMageTower()
        {
            return MageTower;
        }
    }
}
