/*
 * Draws the known part of the world as a hex Tilemap and runs the map's mouse and keyboard input,
 * camera, tooltip and day/night overlay. ShowAndRefresh turns the map canvas on, snaps the camera
 * to the player and calls RefreshHexMap. RefreshHexMap paints each known location in render range
 * through UpdateLocationHexTile and adds decorations, debug text, town labels and region labels.
 * Hide destroys those labels and empties their pools so the next refresh builds them again. Each
 * frame Update turns clicks into broadcasts, moves or targeting actions, tracks the hex under the
 * cursor, and redraws the travel-path dots and tooltip. Every map layer of a location sits in its
 * own z slot of one Tilemap, and art picks are cached on the Location so a hex keeps its look
 * across redraws.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using System.Collections.Generic;
using QFSW.QC;
using System.Collections;
using UnityEngine.Tilemaps;
using UnityEngine.EventSystems;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// Quantum Console commands declared on this class get the "HexMapUI." prefix on their names.
    /// </summary>
    [CommandPrefix("HexMapUI.")]
    public class HexMapUI : MonoBehaviour // used to load the actual world
    {
        #region Variables
        /// <summary>
        /// Null whenever no Game instance exists, so methods that start by checking World can be
        /// called before a game is loaded.
        /// </summary>
        private World World => Game.Instance?.world;
        private Location FocusedLocation => Game.Instance?.player?.currentLocation;
        /// <summary>
        /// Clicks and key moves only act when the HUD exists and the scene setup is HexMap, for
        /// example not while the player is in hex exploration.
        /// </summary>
        private bool IsUserControllable
        {
            get
            {
                if (HUDController.Instance == null)
                    return false;

                if (Game.Instance?.sceneSetup != SceneSetup.HexMap)
                    return false;

                return true;
            }
        }
        /// <summary>
        /// True only while the canvas and all its parents are active, because activeInHierarchy is
        /// used rather than activeSelf.
        /// </summary>
        public bool IsMapEnabled => mapCanvas != null && mapCanvas.activeInHierarchy;
        /// <summary>
        /// Built on first use and then reused, so ClearTile does not call Enum.GetValues again for
        /// every cleared location.
        /// </summary>
        private System.Array MapLayers
        {
            get
            {
                if (mapLayers == null)
                    mapLayers = System.Enum.GetValues(typeof(HexMapLayer));
                return mapLayers;
            }
        }

        /// <summary>
        /// Number of HexMapLayer names. It is the z stride between map rows in
        /// GetLocationHexPosition and the multiplier for the camera's far clip plane.
        /// </summary>
        private readonly int LayerCount = System.Enum.GetNames(typeof(HexMapLayer)).Length;

        public List<EnvironmentTiles> environmentTiles = new List<EnvironmentTiles>();
        public List<FeatureTiles> featureTiles = new List<FeatureTiles>();
        public List<Tile> towns = new List<Tile>();
        public List<RoadSegment> roadSegments = new List<RoadSegment>();
        public List<EdgeSegment> coastLineSegments = new List<EdgeSegment>();
        public List<TransitionData> transitions = new List<TransitionData>();
        public List<EdgeSegment> riverSegments = new List<EdgeSegment>();
        public List<EdgeSegment> lavaFlowSegments = new List<EdgeSegment>();
        public List<EdgeSegment> chasmSegments = new List<EdgeSegment>();
        /// <summary>
        /// Built lazily by GetTransitionTileByID, mapping each transition tile id to its tile.
        /// Entries added to transitions after the first lookup are not picked up.
        /// </summary>
        private Dictionary<int, TileBaseID> cachedTransitionTiles;
        public List<Tile> clouds = new List<Tile>();        // for rain

        /// <summary>
        /// Every region gets a name label from RefreshHexMap; AddRegionText places each label on
        /// the region's first location.
        /// </summary>
        public List<Region> regions = new List<Region>();
        /// <summary>
        /// When active, left clicks and hover go to this object instead of moving the player, and
        /// it supplies the tooltip text and the targeting prompt.
        /// </summary>
        public MapTargeting mapTargeting = new MapTargeting();

        /// <summary>
        /// Found at runtime by TryInitialize among the children, so it is hidden from the inspector
        /// rather than assigned there.
        /// </summary>
        [HideInInspector]
        public CameraMovement cameraMovementController;                     // controls zooming of camera with arrows and +/-
        public RectTransform mapBackgroundCanvas;
        public Image dayNightDarkening;
        public Transform dynamicObjectsParent;
        public GameObject townNamePrefab;
        public GameObject regionNamePrefab;
        public GameObject DebugTextPrefab;
        public GameObject underMousePointerPrefab;
        public GameObject travelPathDots;
        public GameObject decorationsPrefab;
        public GameObject rightClickMenu;

        public Tilemap terrain;                                             // contiains all the terrain art
        public Tilemap fogOfWarFaded;                                       // contains all the memory fog art
        public Tile fogOfWarTile;                                           // the art itself

        public TownVicinity townVicinity;
        private Camera hexmapCamera;                                        // camera that sees the hexmap

        [HideInInspector]
        public HexMapIconManager iconManager;                               // controls the icons that appear on the map

        private const float CameraPanTime = 1f;                             // the amount of time it takes to pan camera to a new location
        /// <summary>
        /// Holds the live town labels. AddTownText uses it to avoid a second label for the same
        /// town, and Hide destroys and empties it.
        /// </summary>
        private List<MapTownName> townNamesLoaded = new List<MapTownName>();// pool of names of towns
        private List<Region> regionNamesLoaded = new List<Region>();        // pool of names of regions
        private List<GameObject> regionNameObjectsLoaded = new List<GameObject>(); // label objects of loaded region names
        /// <summary>
        /// Debug label per location. AddDebugText adds to it and RemoveDebugText takes from it,
        /// depending on Constants.SeeHexMapDebugText.
        /// </summary>
        private Dictionary<Location, GameObject> perHexDebugTextLoaded = new Dictionary<Location, GameObject>();
        /// <summary>
        /// Compared with the player's current location to force a path redraw after the player
        /// moves, even when the hovered hex is the same.
        /// </summary>
        private Location previousPlayerLocation;                            // used to determine if travel path redraw is needed
        private Location underMouseLocationNew;                             // tile that is currently under the cursor
        private Location underMouseLocationOld;                             // tile that was last checked to be under the cursor
        private Coroutine cameraMovement;                                   // stored coroutine for moving the camera, stored to quickly disable/enable
        /// <summary>
        /// Backing store for MapLayers; stays null until that property is first read.
        /// </summary>
        private System.Array mapLayers;
        private Coroutine dayNightDarkeningCoroutine;
        private const float TimeToFadeDayToNight = 0.5f;                    // time it takes to fade between lighting levels in the day
        private const float NightFadeAmount = 0.4f;                         // how dark the environment becomes at onset of night (bewteen 0 and 1)
        private List<GameObject> playerTravelPath = new List<GameObject>(); // list of the dots that show a player a path likely to take
        private HoverToolTip locationToolTip;
        /// <summary>
        /// Makes sure OnPointerExit runs once after the cursor leaves the map, not every frame.
        /// </summary>
        private bool tooTipReset;
        /// <summary>
        /// Hex whose tooltip is shown now, so hovering the same hex does not rebuild the text each
        /// frame.
        /// </summary>
        private Location tooltipLocation;
        /// <summary>
        /// Found by custom tag in TryInitialize. IsMapEnabled reads its active state.
        /// </summary>
        private GameObject mapCanvas;
        /// <summary>
        /// Decoration objects keyed by location position, so a location's old decorations can be
        /// destroyed before new ones are made.
        /// </summary>
        private Dictionary<Vector2Int, List<GameObject>> createdLocationDecorationsDictionary = new Dictionary<Vector2Int, List<GameObject>>(); // list of named created locations (for cleanup/adjustment)
        #endregion

        /// <summary>
        /// Editor context-menu action that renames every environment and feature tileset entry
        /// after its type, so inspector lists read by type.
        /// </summary>
        [ContextMenu("Name Hex Tiles")]
        private void NameHexTiles()
        {
            foreach (EnvironmentTiles item in environmentTiles)
            {
                item.name = item.type.ToSpacedString();
            }
            foreach (FeatureTiles item in featureTiles)
            {
                item.name = item.type.ToSpacedString();
            }
        }


        #region Unity Functions
        /// <summary>
        /// Awake can run before a world exists. TryInitialize then returns false and does nothing,
        /// and ShowAndRefresh or Hide try again later.
        /// </summary>
        private void Awake()
        {
            TryInitialize();
        }

        // grab required references
        private bool TryInitialize()
        {
            // Fetches the component references once. Returns true only on the call that actually
            // grabs them, so a caller can tell that a first-time setup just happened.
            if (World == null)
                return false;

            // A non-null tooltip reference means setup already ran, so later calls return false
            // without touching anything.
            if (locationToolTip != null)
                return false;

            // Children are searched with includeInactive true because the map canvas and camera
            // may be inactive when setup runs.
            locationToolTip = GetComponent<HoverToolTip>();
            hexmapCamera = GetComponentInChildren<Camera>(true);
            cameraMovementController = GetComponentInChildren<CameraMovement>(true);
            iconManager = GetComponentInChildren<HexMapIconManager>(true);
            mapCanvas = gameObject.GetChildByCustomTag("MapCanvasObject", true);
            rightClickMenu = gameObject.GetChildByCustomTag("RightClickMenu", true);
            SetMapBackgroundSize();
            hexmapCamera.farClipPlane = World.worldSize.y * LayerCount + 1; // controls how many layers of environment tiles are visible

            return true;
        }

        // update to see if the player has clicked a location
        // update travel path to show a player how much time it will take to get to selected location
        private void Update()
        {
            // Input is ignored until a world exists and the map canvas is active in the hierarchy.
            if (World == null)
                return;

            if (!IsMapEnabled)
                return;

            if (!EventSystem.current.IsPointerOverGameObject()) // stops hexmap input if mouse is over a UI element like hover tool tip
            {
                // Right clicks only broadcast for known hexes. They use the hex cached by the
                // previous frame's update, because underMouseLocationNew is refreshed later in
                // this block.
                if (Input.GetKeyDown(KeyCode.Mouse1))
                {
                    // Comparing with true treats a null hovered hex the same as an unknown one.
                    if (underMouseLocationNew?.IsKnown() == true)
                        Messenger<Location>.Broadcast(Events.OnRightClickHex, underMouseLocationNew);
                }

                // Acts on release rather than press, so a click counts when the button comes up
                // over the map.
                if (Input.GetKeyUp(KeyCode.Mouse0))
                    OnMapMouseUp();

                // The hover target and travel path are only refreshed while the pointer is off UI,
                // so they keep their last state while it is over UI.
                underMouseLocationNew = GetLocationUnderMouse();
                UpdateTravelPath();
            }

            // The tooltip and targeting prompt still run when the pointer is over UI, so
            // UpdateToolTip can hide the tooltip there.
            UpdateToolTip();
            UpdateTargetingPrompt();
        }
        #endregion

        #region Default Monobehavior logic stuff

        /// <summary>
        /// Opens the map, or refreshes it if it is already open. Known locations are updated first
        /// so the redraw below paints newly discovered hexes.
        /// </summary>
        public void ShowAndRefresh()
        {
            World.UpdateKnownLocations();
            // Counts as visible only after the game has started, so the first show after loading
            // always snaps the camera.
            bool alreadyVisible = IsMapEnabled && Game.Instance.hasGameStarted;
            // A first-time setup also counts as not visible, so the canvas is turned on and the
            // camera placed even if the canvas was already active.
            if (TryInitialize())
                alreadyVisible = false;

            // Only a map that was not yet showing jumps the camera to the player, without
            // animation. An open map keeps the view the user has panned to.
            if (!alreadyVisible)
            {
                mapCanvas.SetActive(true);
                Location currentLocation = Game.Instance.player.currentLocation;
                UpdateCameraLocation(currentLocation, false);
            }

            // Drawing is centred on the top-level location, so being inside a sub-location still
            // draws the world hexes around it.
            Location topLocation = Game.Instance.player.currentLocation.GetTopLevelLocation();
            RefreshHexMap(topLocation);
            HUDController.Instance.HideDungeonMinimap();
            Game.Instance.CheckTutorial(Tutorial.HexMap);
            // The player's own location, not the top-level one, decides the town vicinity, so
            // being inside a town gives InTown.
            UpdateTownVicinity(Game.Instance.player.currentLocation);
            Messenger<Location>.Broadcast(Events.PlayLocationAudio, Game.Instance.player.currentLocation);
        }

        // draws sections of the hex world around the specific location
        public void RefreshHexMap(Location centerLocation)
        {
            // Unknown hexes in range get no tile or decorations, but all hexes in range are still
            // passed to the icon manager.
            foreach (var location in World.GetLocationsInRange(centerLocation, Constants.renderMapHexesRange, false, false, true))
            {
                if (location.IsKnown())
                {
                    UpdateLocationHexTile(location);
                    AddLocationDecorations(location);
                    AddDebugText(location);
                }
                iconManager.TrackLocation(location); // icon manager will only spawn new icons for new locations
            }

            // draws all town names that are visited
            foreach (var location in Game.Instance.world.locations.Where(x => x.ParentLocation == null))
            {
                // Every top-level location is offered, but AddTownText only labels known, visited,
                // standing towns that have no label yet.
                AddTownText(location);
            }

            foreach (var region in regions)
            {
                AddRegionText(region);
            }
            // Darkness follows the current game time and animates by default, so each refresh
            // fades toward the right level.
            RefreshDayNightDarkening(Game.Instance.Now);
            iconManager.UpdateAllIcons(); // icons also get killed if they are too far away
        }

        public void ClearHexMap()
        {

        }

        /// <summary>
        /// Removes everything drawn for one location: all tile layers, its decorations, its town
        /// label and its debug text.
        /// </summary>
        public void ClearAllTileData(Location location)
        {
            ClearTile(location);
            RemoveLocationDecorations(location);
            RemoveTownText(location);
            RemoveDebugText(location);
        }

        // hide the map, clean up UI elements that shouldn't be there while map is off.
        public void Hide()
        {
            // Hide may be called before any show, so setup is tried here so that mapCanvas and
            // locationToolTip exist.
            TryInitialize();
            mapCanvas.SetActive(false);
            iconManager.RemoveAllIcons();
            // These pools drop their references and the label objects themselves are
            // destroyed here.
            foreach (var townName in townNamesLoaded)
                Destroy(townName.gameObject);
            // The pools must be emptied as well, because AddTownText and AddRegionText skip
            // anything still listed and would not rebuild the labels on the next show.
            townNamesLoaded.Clear();
            foreach (var regionNameObject in regionNameObjectsLoaded)
                Destroy(regionNameObject);
            regionNameObjectsLoaded.Clear();
            regionNamesLoaded.Clear();
            foreach (var debugTextObject in perHexDebugTextLoaded.Values)
                Destroy(debugTextObject);
            perHexDebugTextLoaded.Clear();
            // Closes a tooltip left open from hovering, since Update stops running once the map is
            // disabled.
            locationToolTip.OnPointerExit();
        }

        private void OnMapMouseUp()
        {
            // Ignores clicks while the application has left-click handling turned off, while the
            // map is hidden, or while the user does not control the map.
            if (!ApplicationMaster.Instance.registerLeftClicks)
                return;
            if (!IsMapEnabled)
                return;
            if (!IsUserControllable)
                return;

            // Queries the hex under the mouse again instead of trusting the cached hover target,
            // so the action applies to the hex under the pointer at release.
            Location location = GetLocationUnderMouse();
            if (location == null)
            {
                DLogger.Error("Could not move to a location under the mouse because no location was under the mouse.", ProcessTag.InputMap);
                return;
            }
            // The broadcast carries the hex cached by the last Update, while the branches below
            // act on the freshly queried location.
            Messenger<Location>.Broadcast(Events.OnLeftClickHex, underMouseLocationNew);

            // Targeting mode takes the click. An out-of-range click does nothing, and targeting
            // ends either way.
            if (mapTargeting.IsActive())
            {
                if (mapTargeting.IsInRange(location))
                    mapTargeting.HandleMapClick(location);
                // Runs after HandleMapClick, so a successful target and a missed click both leave
                // targeting mode.
                mapTargeting.Deactivate();
            }
            else if (FocusedLocation != null && FocusedLocation == location)
            {
                // Clicking the hex the player already stands on opens that hex in exploration view
                // instead of moving.
                HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
            }
            else if (location.visibleToPlayer)
            {
                // Only hexes visible to the player can be travel targets. Clicks on other hexes do
                // nothing beyond the broadcast.
                Game.Instance.GUIMoveToLocation(location);
            }
        }
        #endregion

        #region Player Movement Start with Clicking

        /// <summary>
        /// Turns one key press into a move to a neighbouring hex. The first matching branch wins,
        /// so two direction keys pressed in the same frame move only once.
        /// </summary>
        public void DetectKeyboardMapMovement()
        {
            if (!IsMapEnabled)
                return;
            if (!IsUserControllable)
                return;

            Location destination = null;

            // MoveDown is treated as south-west and MoveUp as north-east, because the hex grid has
            // no straight north or south neighbour.
            if (Input.GetKeyDown(Keys.MoveSouthWest) || Input.GetKeyDown(Keys.MoveDown) || Input.GetKeyDown(Keys.MoveSouthWestAlternate))
                destination = Game.Instance.player.currentLocation.GetSouthWest();
            else if (Input.GetKeyDown(Keys.MoveNorthWest) || Input.GetKeyDown(Keys.MoveNorthWestAlternate))
                destination = Game.Instance.player.currentLocation.GetNorthWest();
            else if (Input.GetKeyDown(Keys.MoveNorthEast) || Input.GetKeyDown(Keys.MoveUp) || Input.GetKeyDown(Keys.MoveNorthEastAlternate))
                destination = Game.Instance.player.currentLocation.GetNorthEast();
            else if (Input.GetKeyDown(Keys.MoveSouthEast) || Input.GetKeyDown(Keys.MoveSouthEastAlternate))
                destination = Game.Instance.player.currentLocation.GetSouthEast();
            else if (Input.GetKeyDown(Keys.MoveEast) || Input.GetKeyDown(Keys.MoveEastAlternate))
                destination = Game.Instance.player.currentLocation.GetEast();
            else if (Input.GetKeyDown(Keys.MoveWest) || Input.GetKeyDown(Keys.MoveWestAlternate))
                destination = Game.Instance.player.currentLocation.GetWest();

            // A null neighbour, for example at the map edge, gives no move. The centre key is only
            // checked when no move key was pressed.
            if (destination != null)
            {
                Game.Instance.GUIMoveToLocation(destination);
                // The camera pans to the target hex at the same time the move is requested, not
                // after the move finishes.
                HUDController.Instance.hexMapUI.UpdateCameraLocation(destination, true);
            }
            else if (Input.GetKeyDown(Keys.CenterMap))
            {
                // Pans with animation back to the player's current hex without moving them.
                HUDController.Instance.hexMapUI.UpdateCameraLocation(Game.Instance.player.currentLocation, true);
            }
        }

        // visualizes the path the player is likely to take to reach their destination (AKA the tile they are hovering)
        // represents the time it will take with hour numbers
        private void UpdateTravelPath()
        {
            // Nothing is drawn when the player has no location, when nothing is hovered, or when
            // the hovered hex is not visible.
            if (FocusedLocation == null)
                return;

            // These early returns leave underMouseLocationOld unchanged, so the next valid hover
            // always redraws.
            if (underMouseLocationNew == null)
                return;
            if (!underMouseLocationNew.visibleToPlayer)
                return;

            // draw a path if...
            if (underMouseLocationNew == underMouseLocationOld && Game.Instance.player.currentLocation == previousPlayerLocation)
                return; // this is a new tile, or the player's position has changed

            // Stored before the redraw so the next frame can detect a player move. It is also the
            // start point for the travel-time query below.
            previousPlayerLocation = Game.Instance.player.currentLocation;

            // remove old dots
            foreach (GameObject item in playerTravelPath)
            {
                // Dots and the cursor share this list, so every redraw removes both before new
                // ones are made.
                Destroy(item.gameObject);
            }
            playerTravelPath.Clear();

            // Paths are only worked out for targets within ten hexes by cube distance. Farther
            // hovers just clear the old dots.
            if (!mapTargeting.IsActive() && HexMapUtility.CubeDistance(FocusedLocation.Position, underMouseLocationNew.Position) <= 10)
            {
                // The rule set only allows known locations, so the shown path never runs through
                // unexplored hexes.
                List<Location> path = World.FindPath(FocusedLocation, underMouseLocationNew,
                    new AStarRulesHexPathingOnlyKnownLocations());
                // A path of one entry is the player's own hex, so a path is drawn only when there
                // are at least two entries.
                if (path?.Count > 1)
                {
                    // draw new dots (skip the first, otherwise the player will travel backwards prematurely)
                    bool traversable = true;
                    // Checks every step. One impassable step hides the hours label on the cursor,
                    // but the dots are still drawn.
                    for (int p = 1; p < path.Count; p++)
                    {
                        if (!Game.Instance.IsLocationTraversable(path[p - 1], path[p]))
                        {
                            traversable = false;
                        }
                    }

                    // Dots go on the hexes between start and end. For a path [player, a, b,
                    // target], dots go on a and b and the cursor goes on the target.
                    for (int i = 1; i < path.Count - 1; i++)
                    {
                        GameObject dot = Instantiate(travelPathDots, dynamicObjectsParent);
                        dot.transform.position = Get3dPositionOfLocationHexLayer(path[i], HexMapLayer.Terrain);
                        playerTravelPath.Add(dot);
                    }

                    // Time comes from the game's own travel rule between the two end hexes, not
                    // from the length of the drawn path.
                    ulong travelTime = Game.Instance.GetTravelMinutesForCharacter(previousPlayerLocation, underMouseLocationNew, Game.Instance.player);
                    string hrsText = null;
                    // With hrsText left null, InstantiateCursor shows an empty label, so an
                    // impassable route shows no hours.
                    if (traversable)
                        hrsText = TimeUIText.GetMapHoursAndMinutes(travelTime);

                    InstantiateCursor(path.Last(), hrsText);
                }
            }
            else if (mapTargeting.IsActive())
            {
                // In targeting mode only a cursor with no text is shown, and only on hexes in
                // targeting range.
                if (mapTargeting.IsInRange(underMouseLocationNew))
                {
                    InstantiateCursor(underMouseLocationNew, "");
                }
            }
            // Recorded last so the check above skips redraws while neither the hover nor the
            // player has changed.
            underMouseLocationOld = underMouseLocationNew;
        }

        /// <summary>
        /// Shows a tooltip for the hovered hex, preferring a town and then a lair on that hex. It
        /// hides the tooltip when the pointer is over UI, off the map, or the window loses focus.
        /// </summary>
        private void UpdateToolTip()
        {
            if (!EventSystem.current.IsPointerOverGameObject() && underMouseLocationNew != null && Application.isFocused) // stops hexmap input if mouse is over a UI element like hover tool tip
            {
                // Cleared while hovering so the else branch will hide the tooltip once the pointer
                // leaves.
                tooTipReset = false;

                // The tooltip is rebuilt only when the hovered hex changes.
                if (tooltipLocation != null && tooltipLocation == underMouseLocationNew)
                    return;
                tooltipLocation = underMouseLocationNew;

                // A town outranks a lair at the same coordinates. A destroyed lair falls back to
                // the hovered hex itself.
                Location targetLocation = World.GetTown(underMouseLocationNew.x, underMouseLocationNew.y);
                if (targetLocation == null)
                    targetLocation = World.GetLair(underMouseLocationNew.x, underMouseLocationNew.y);

                if (targetLocation is Lair lair && lair.destroyed)
                    targetLocation = null;

                if (targetLocation == null)
                    targetLocation = tooltipLocation;

                // The old tooltip is closed first, so an unknown hex ends with no tooltip rather
                // than the previous one.
                locationToolTip.OnPointerExit();
                if (targetLocation.IsKnown())
                {
                    // While targeting, the tooltip describes the targeting action instead of the
                    // location.
                    locationToolTip.helpText = (mapTargeting.IsActive()
                        ? mapTargeting.GetToolTip()
                        : targetLocation.GetToolTip());
                    locationToolTip.OnPointerEnter();
                }
            }
            else
            {
                // Runs the hide once per exit. The flag stays set until the pointer comes back
                // over a map hex.
                if (!tooTipReset)
                {
                    tooTipReset = true;
                    tooltipLocation = null;
                    locationToolTip.OnPointerExit();
                }
            }
        }

        /// <summary>
        /// Refreshes the on-screen targeting prompt every frame while targeting is active.
        /// </summary>
        private void UpdateTargetingPrompt()
        {
            if (!mapTargeting.IsActive())
                return;
            mapTargeting.SetTargetingPrompt();
        }

        /// <summary>
        /// The cursor joins playerTravelPath, so the next travel-path redraw destroys it with the
        /// dots.
        /// </summary>
        public void InstantiateCursor(Location location, string hrsText)
        {
            GameObject pointerHighlightInstance = Instantiate(underMousePointerPrefab, dynamicObjectsParent);
            // A null label becomes empty text, so no hours are shown.
            pointerHighlightInstance.GetComponentInChildren<TMPro.TMP_Text>().text = hrsText ?? "";
            pointerHighlightInstance.transform.position = Get3dPositionOfLocationHexLayer(location, HexMapLayer.Terrain);
            playerTravelPath.Add(pointerHighlightInstance);
        }

        /// <summary>
        /// Converts the mouse through the map camera, so the result follows the camera's pan and
        /// zoom.
        /// </summary>
        public Location GetLocationUnderMouse()
        {
            return GetLocationUnderWorldPosition(hexmapCamera.ScreenToWorldPoint(Input.mousePosition));
        }

        /// <summary>
        /// Gives the hex at the centre of the camera's view.
        /// </summary>
        public Location GetLocationUnderCamera()
        {
            return GetLocationUnderWorldPosition(hexmapCamera.transform.position);
        }

        /// <summary>
        /// Z is dropped before the cell lookup. Only the x and y of the cell are used to find a
        /// location.
        /// </summary>
        private Location GetLocationUnderWorldPosition(Vector3 worldPosition)
        {
            Vector3Int cell = terrain.WorldToCell(new Vector3(worldPosition.x, worldPosition.y));
            return World.GetLocationAtCoordinates(cell.x, cell.y);
        }

        #endregion

        #region Camera Logic

        // moves camera to a location. Will stop current movement of camera, so if you click rapidly
        // it will only respect the last location
        public void UpdateCameraLocation(Location to, bool animate)
        {
            // A null target leaves the camera where it is.
            if (to == null)
                return;

            // The camera keeps its own z, so moving it never changes its distance from the tile
            // layers.
            Vector3 toLocation = Get3dPositionOfLocationHexLayer(to, HexMapLayer.Terrain);
            Vector3 cameraPosition = new Vector3(toLocation.x, toLocation.y, hexmapCamera.transform.position.z);
            if (animate)
                MoveCameraToPosition(cameraPosition);
            else
                SetCameraToPosition(cameraPosition);
        }

        /// <summary>
        /// Any pan already running is stopped first, so rapid clicks end at the last target and
        /// never fight each other.
        /// </summary>
        private void MoveCameraToPosition(Vector3 position)
        {
            if (cameraMovement != null)
                StopCoroutine(cameraMovement);
            cameraMovement = StartCoroutine(SmoothMoveCamera(hexmapCamera.transform.position, position, CameraPanTime));
        }

        /// <summary>
        /// Eases the camera from startpos to endpos over the given seconds, clamping each frame
        /// through SetCameraToPosition.
        /// </summary>
        private IEnumerator SmoothMoveCamera(Vector3 startpos, Vector3 endpos, float seconds)
        {
            float t = 0.0f;
            // t goes up by deltaTime / seconds each frame. SmoothStep clamps t to 0..1, so the
            // last frame, where t passes 1, lands exactly on endpos.
            while (t <= 1.0)
            {
                t += Time.deltaTime / seconds;
                SetCameraToPosition(Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0.0f, 1.0f, t)));
                yield return null;
            }
        }

        // places the camera at a position on the hexmap, used for animation and zooming effects
        public void SetCameraToPosition(Vector3 position)
        {
            // Every placement, animated or not, is clamped by the camera movement controller, so a
            // target near the edge stops at the allowed bounds.
            hexmapCamera.transform.position = cameraMovementController.ClampCamera(position);
        }

        /// <summary>
        /// Sets the overlay's alpha from the hour. Alpha is 0 in daylight, rises to NightFadeAmount
        /// at the middle of the night, and falls back to 0 by sunrise.
        /// </summary>
        public void RefreshDayNightDarkening(WorldDate worldDate, bool animate = true)
        {
            float sunset = WorldDate.Sunset;
            float sunrise = WorldDate.Sunrise;
            // Night length wraps midnight. For example, with sunset 20, sunrise 6 and a 24-hour
            // day, darkness lasts 10 hours.
            float timeOfDarkness = sunrise + WorldDate.hoursPerDay - sunset; // this is the total time the sun is down

            float darkeningAmount;
            // Hours after noon count from sunset. Earlier hours add the stretch from sunset to
            // midnight. With the example values, hour 22 gives 2 and hour 3 gives 7.
            if (worldDate.Hour >= sunset || worldDate.Hour <= sunrise)
            {
                float sunsetTotalTime = WorldDate.hoursPerDay - sunset;
                float time;
                if (worldDate.Hour > 12)
                    time = worldDate.Hour - sunset;
                else
                    time = worldDate.Hour + sunsetTotalTime;

                // First half brightens to darker: hour 22 gives Lerp(0, 0.4, 2/5) = 0.16. Second
                // half fades out: hour 3 gives Lerp(0.4, 0, (7-5)/5) = 0.24.
                if (time / timeOfDarkness <= 0.5f)
                    darkeningAmount = Mathf.Lerp(0, NightFadeAmount, time / (timeOfDarkness / 2));
                else
                    darkeningAmount = Mathf.Lerp(NightFadeAmount, 0, (time - (timeOfDarkness / 2)) / (timeOfDarkness / 2));
            }
            else
            {
                darkeningAmount = 0;
            }

            // An exact alpha match skips any work, so repeated refreshes at the same hour start no
            // new fade.
            if (darkeningAmount != dayNightDarkening.color.a)
            {
                // A fade that is still running is stopped first, so only the newest target level
                // is faded toward.
                if (dayNightDarkeningCoroutine != null)
                    StopCoroutine(dayNightDarkeningCoroutine);
                if (animate)
                    dayNightDarkeningCoroutine = StartCoroutine(
                        Defiance.UnityUtility.Fade(dayNightDarkening, darkeningAmount, TimeToFadeDayToNight, false));
                else
                    dayNightDarkening.color = dayNightDarkening.color.WithNewAlpha(darkeningAmount);
            }
        }

        #endregion

        #region Draw hex tiles
        /// <summary>
        /// Sizes the background to cover the whole grid and moves the camera's top-right bound to
        /// match. It needs World, terrain, mapBackgroundCanvas and cameraMovementController.
        /// </summary>
        private void SetMapBackgroundSize()
        {
            if (World == null || terrain == null)
                return;

            Vector2 size = new Vector2();
            // World position of the last cell in both axes, the farthest tile corner of the grid.
            var topRightTileCenter = terrain.CellToWorld(new Vector3Int(World.worldSize.x - 1, World.worldSize.y - 1, 0));
            // The canvas's anchor offset is added twice, so the margin on the far side matches the
            // offset on the near side.
            size.x = topRightTileCenter.x + 2 * Mathf.Abs(mapBackgroundCanvas.anchoredPosition.x);
            size.y = topRightTileCenter.y + 2 * Mathf.Abs(mapBackgroundCanvas.anchoredPosition.y);
            mapBackgroundCanvas.sizeDelta = size;
            // The top-right camera bound is the bottom-left bound plus the background size, so the
            // camera can pan across the whole background.
            cameraMovementController.topRightCorner.position = new Vector2(size.x + cameraMovementController.bottomLeftCorner.position.x, size.y + cameraMovementController.bottomLeftCorner.position.y);
        }

        /// <summary>
        /// Puts art for one location on one layer. Passing null clears that layer's cell, which
        /// callers use to erase stale art.
        /// </summary>
        private void SetTile(Location location, TileBase tile, HexMapLayer mapLayer)
        {
            Vector3Int position = GetLocationHexPosition(location, mapLayer);

            // The tile is cloned together with the location it draws for. When the clone comes
            // back null, the given tile is set as it is.
            ExtendedTile extendedTile = ExtendedTile.Clone(tile as Tile, location);

            if (extendedTile != null)
                terrain.SetTile(position, extendedTile);
            else
                terrain.SetTile(position, tile);
        }

        /// <summary>
        /// Returns the world position of a location's cell on a layer. Labels, dots and decorations
        /// use it so they sit on the hex.
        /// </summary>
        public Vector3 Get3dPositionOfLocationHexLayer(Location location, HexMapLayer mapLayer)
        {
            return terrain.CellToWorld(GetLocationHexPosition(location, mapLayer));
        }

        private Vector3Int GetLocationHexPosition(Location location, HexMapLayer mapLayer)
        {
            // Worked example: with LayerCount 12, a hex at y 3 on a layer of value 2 gets z = 36 -
            // 2 = 34, so each map row has its own band of z values.
            int layer = (location.y * LayerCount) - (int)mapLayer; // this variable dictates which tiles will be drawn over others based on y coordinate
            return new Vector3Int(location.x, location.y, layer);
        }

        /// <summary>
        /// The target must be set before Activate, so range checks and tooltips refer to the new
        /// target from the first frame.
        /// </summary>
        public void ActivateMapTargeting(MapTarget targetData, int range)
        {
            mapTargeting.SetTarget(targetData);
            mapTargeting.Activate(range);
        }

        /// <summary>
        /// Ends targeting without handling a click.
        /// </summary>
        public void DeactivateMapTargeting()
        {
            mapTargeting.Deactivate();
        }

        /// <summary>
        /// Looks up a transition tile by its id. UpdateLocationHexTile uses it to restore the
        /// transition art cached on a location.
        /// </summary>
        public TileBaseID GetTransitionTileByID(int id)
        {
            // The lookup is filled from all transition sets on first use. Tile ids must be unique
            // across all sets, since Dictionary.Add throws on a repeated key.
            if (cachedTransitionTiles == null)
            {
                cachedTransitionTiles = new Dictionary<int, TileBaseID>();
                foreach (var transitionData in transitions)
                {
                    foreach (var tileList in transitionData.transitions)
                    {
                        foreach (var tile in tileList.tiles)
                        {
                            cachedTransitionTiles.Add(tile.id, tile);
                        }
                    }
                }
            }

            // An unknown id is logged and gives null, and the caller then picks a new transition
            // tile.
            if (!cachedTransitionTiles.ContainsKey(id))
            {
                DLogger.Error($"Missing Tile Transition for ID {id}");
                return null;
            }
            return cachedTransitionTiles[id];
        }

        // call this function to update the shown hex tile for a single location
        // based on what it currently has set to
        public void UpdateLocationHexTile(Location location)
        {
            // Key into the world's town dictionary, checked at the end to clear destroyed towns.
            Vector2Int locationCoordinates = new Vector2Int(location.x, location.y);

            TileBase environmentTile = null;
            TileBase waterTile = null;
            // Exactly one of the water and terrain layers gets art and the other is set to null,
            // so a hex that changes between land and water loses its old base.
            if (location.Environment.environment == BaseEnvironments.BodyOfWater)
                waterTile = GetEnvironmentTileType(location, location.IsSeasonallyBelowFreezing);
            else
                environmentTile = GetEnvironmentTileType(location, location.IsSeasonallyBelowFreezing);

            // Both base layers use the seasonal variant, chosen by whether the location is below
            // freezing for the season.
            SetTile(location, waterTile, HexMapLayer.Water);
            SetTile(location, environmentTile, HexMapLayer.Terrain);

            // Features not valid for the current environment are skipped. This drops features
            // without art in that environment instead of drawing the wrong set.
            foreach (var feature in location.features)
            {
                if (!location.Environment.validTerrainFeatures.ContainsKey(feature))
                    continue;

                TileBase newFeatureTileArt = null;
                Feature newFeatureTiles = location.Environment.validTerrainFeatures[feature];
                // A key present with a null value is logged and skipped rather than drawn.
                if(newFeatureTiles == null)
                {
                    Debug.LogError($"Hexmap attempted to place an invalid feature tile: {feature} at {location.Position}");
                    continue;
                }

                // Chasms use edge-segment art matched to their edge pattern. When that art is
                // found it is drawn and the tileset search below is skipped.
                if (feature == EnvironmentFeatures.Chasm)
                {
                    newFeatureTileArt = GetHexSegmentArt(location.chasmEdges, ref location.chasmType,
                        chasmSegments);
                }

                if (newFeatureTileArt != null)
                {
                    SetTile(location, newFeatureTileArt, newFeatureTiles.sortingLayer);
                    continue;
                }

                EnvironmentFeatures shape;
                // Features on the TerrainFeatures layer ignore the hex's shape. Other layers match
                // tilesets to the location's shape.
                if (newFeatureTiles.sortingLayer == HexMapLayer.TerrainFeatures)
                    shape = EnvironmentFeatures.Default;
                else
                    shape = location.locationShape;

                // try cached version used before, if it's worse but still works, find a better one

                FeatureTiles bestFeatureType = GetRandomFeatureListTileset(out FeatureComparisonData bestFeatureData, location, feature, shape);

                // The location remembers which tile it used for each feature, so redraws keep the
                // same variant.
                bool hasHistory = location.featureTileComparisons.ContainsKey(feature);

                if (bestFeatureType != null)
                {
                    // History is dropped when season, environment, feature or shape differ from
                    // the new search, so a new tile is picked from the matching set.
                    if (hasHistory)
                        if (location.featureTileComparisons[feature].IsCoreDifferentFrom(bestFeatureData))
                            hasHistory = false; // all field except tile index

                    // Matching history is reused whole, tile index included.
                    if (hasHistory)
                        bestFeatureData = location.featureTileComparisons[feature];

                    // A new or outdated entry gets a random tile index, stored on the location so
                    // later redraws repeat it.
                    if (!hasHistory)
                    {
                        if (location.baseEnvironment != BaseEnvironments.BodyOfWater)
                            bestFeatureData.tileID = Defiance.utility.Random(bestFeatureType.tiles.Count - 1);
                        // Ocean has more area well represented by the first tile
                        // All other terrains look more interesting when avoiding the first item
                        // Once it's cached, it will always use that one tile
                        else
                            bestFeatureData.tileID = Defiance.utility.RandomRangeWeighted(0, bestFeatureType.tiles.Count - 1);

                        // Stored even when this is the first time the feature is drawn, replacing
                        // any stale entry.
                        location.featureTileComparisons[feature] = bestFeatureData;
                    }

                    // bestFeatureData.tileID must be a valid index into this tileset's list.
                    newFeatureTileArt = bestFeatureType.tiles[bestFeatureData.tileID];

                    if (newFeatureTileArt != null)
                    {
                        SetTile(location, newFeatureTileArt, newFeatureTiles.sortingLayer);
                    }
                    else
                    {
                        Debug.Log("test");
                    }

                }
            }

            // Environment Transition Tile
            foreach (var transition in location.environmentTransitions)
            {
                // Each edge direction remembers its chosen transition tile id. An id that fails
                // the lookup counts as no cache, and a new tile is chosen.
                TileBaseID transitionTileBase = null;
                // cachedTransitionTile is keyed by edge direction and holds tile ids from
                // GetTransitionTileByID.
                if (location.cachedTransitionTile.ContainsKey(transition.Key))
                {
                    transitionTileBase = GetTransitionTileByID(location.cachedTransitionTile[transition.Key]);
                }
                // A new pick takes the first transition set for this neighbour environment and
                // edge direction, then a random size group and a random tile inside it.
                if (transitionTileBase == null)
                {
                    var transitionData = transitions.Where(x => x.myEnvironment == transition.Value && x.edgeDirection == transition.Key).FirstOrDefault();
                    if (transitionData != null)
                    {
                        var tileSizePair = Defiance.utility.Choose(transitionData.transitions);
                        transitionTileBase = Defiance.utility.Choose(tileSizePair.tiles);
                    }
                    // TryAdd only records a pick for a direction that has no entry yet.
                    if (transitionTileBase != null)
                        location.cachedTransitionTile.TryAdd(transition.Key, transitionTileBase.id);
                }

                if (transitionTileBase?.tile != null)
                {
                    // The transition layers follow on from Transition in the enum, one
                    // per edge direction, so a direction value of 2 draws on
                    // Transition + 2; the enum keeps values 3 to 8 free for them.
                    SetTile(location, transitionTileBase.tile, (HexMapLayer)((int)HexMapLayer.Transition + (int)transition.Key));
                }
            }

            // Clouds - shown while it is raining
            if (location.isRaining)
                SetTile(location, clouds.ChooseOne(), HexMapLayer.Clouds);
            else
                SetTile(location, null, HexMapLayer.Clouds);

            // Roads, coastlines, rivers and lava each reuse a cached variant index on the location
            // through GetRoadSegment or GetHexSegmentArt.
            if (location.HasRoad)
                SetTile(location, GetRoadSegment(location), HexMapLayer.Road);
            // Coastline art is matched by the location's coastLine edge string, and its variant is
            // cached in coastType.
            if (location.HasCoastline)
                SetTile(location, GetHexSegmentArt(location.coastLine, ref location.coastType, coastLineSegments), HexMapLayer.Coastline);
            if (location.HasRiver)
                SetTile(location, GetHexSegmentArt(location.flow.flowIndex, ref location.flowType, riverSegments), HexMapLayer.River);
            // Lava flows share the river's flow index, cached variant and River layer, so a hex
            // draws one or the other on that layer.
            if (location.HasLavaFlow)
                SetTile(location, GetHexSegmentArt(location.flow.flowIndex, ref location.flowType, lavaFlowSegments), HexMapLayer.River);

            // A destroyed town loses its art on the AboveDecorations layer and its name label.
            if (World.townDictionary.ContainsKey(locationCoordinates))
            {
                var tile = World.townDictionary[locationCoordinates];
                if (tile.isDestroyed)
                {
                    SetTile(tile, null, HexMapLayer.AboveDecorations);
                    RemoveTownText(World.townDictionary[locationCoordinates]);
                }
            }
        }

        /// <summary>
        /// Adds a name label for a town, filtered below to known, visited, standing towns that have
        /// no label yet.
        /// </summary>
        private void AddTownText(Location location)
        {
            // name location if it has been discovered
            if (!location.IsKnown())
                return;

            // The town may be found through the location rather than being the location itself, so
            // any location holding a town can be passed in.
            Town town = location.GetTownAtLocation();
            if (town == null)
                return;

            if (!town.visited)
                return;

            // Only entries marked isTown get a label.
            if (!town.isTown)
                return;

            if (town.isDestroyed)
                return;

            // A town already in the pool is skipped, so calling RefreshHexMap again never stacks
            // labels.
            if (townNamesLoaded.Any(tn => tn.town == town))
                return;

            // check if the town is already loaded and cached
            MapTownName mapTownName = Instantiate(townNamePrefab, dynamicObjectsParent).GetComponentInChildren<MapTownName>();
            // Labels sit on the DynamicMapIcons layer of the town's cell.
            mapTownName.gameObject.transform.position = Get3dPositionOfLocationHexLayer(town, HexMapLayer.DynamicMapIcons);
            mapTownName.SetUp(town);
            townNamesLoaded.Add(mapTownName);
        }

        /// <summary>
        /// Adds a region label once per region. It needs region.locations to be non-empty, since
        /// First throws on an empty sequence.
        /// </summary>
        private void AddRegionText(Region region)
        {
            // Regions already in the pool are skipped until Hide empties it.
            if (regionNamesLoaded.Contains(region))
                return;

            MapRegionName regionName = Instantiate(regionNamePrefab, dynamicObjectsParent).GetComponentInChildren<MapRegionName>();
            // The label is placed on the region's first location, not at a computed centre.
            regionName.gameObject.transform.position = Get3dPositionOfLocationHexLayer(region.locations.First(), HexMapLayer.DynamicMapIcons);
            regionName.SetUp(region);
            regionNamesLoaded.Add(region);
            regionNameObjectsLoaded.Add(regionName.gameObject);
        }

        /// <summary>
        /// Removes a town's label if one exists. Locations not marked isTown are left alone.
        /// </summary>
        private void RemoveTownText(Location location)
        {
            if (!location.isTown)
                return;
            // Matches by the town the label was set up with, so the passed location must be that
            // same town object.
            MapTownName mapTownName = townNamesLoaded.FirstOrDefault(tn => tn.town == location);
            if (mapTownName != null)
            {
                townNamesLoaded.Remove(mapTownName);
                Destroy(mapTownName.gameObject);
            }
        }

        /// <summary>
        /// Brings debug labels in line with Constants.SeeHexMapDebugText: it creates a missing
        /// label when the flag is on and removes an existing one when it is off.
        /// </summary>
        private void AddDebugText(Location location)
        {
            bool hasLocationDebugText = perHexDebugTextLoaded.ContainsKey(location);
            bool showLocationDebugText = Constants.SeeHexMapDebugText;
            // A label that already exists keeps the text it was made with, even if the location's
            // debug text has changed since.
            if (showLocationDebugText && !hasLocationDebugText)
            {
                TMPro.TMP_Text debugText = Instantiate(DebugTextPrefab, dynamicObjectsParent).GetComponentInChildren<TMPro.TMP_Text>();
                debugText.gameObject.transform.position = Get3dPositionOfLocationHexLayer(location, HexMapLayer.DynamicMapIcons);
                debugText.text = location.GetHexDebugText();
                perHexDebugTextLoaded.Add(location, debugText.gameObject);
            }
            else if (!showLocationDebugText && hasLocationDebugText)
            {
                RemoveDebugText(location);
            }
        }

        /// <summary>
        /// Does nothing when the location has no debug label.
        /// </summary>
        private void RemoveDebugText(Location location)
        {
            if (!perHexDebugTextLoaded.TryGetValue(location, out GameObject deleteTarget))
                return;
            perHexDebugTextLoaded.Remove(location);
            Destroy(deleteTarget);
        }

        /// <summary>
        /// Rebuilds a location's decorations from its locationDecorations list, each on its own
        /// layer.
        /// </summary>
        private void AddLocationDecorations(Location location)
        {
            // Old decorations are destroyed first, so refreshing the same hex does not pile up
            // copies.
            RemoveLocationDecorations(location);
            foreach (var decoration in location.locationDecorations)
            {
                LocationDecorationController decorationInstance = Instantiate(decorationsPrefab, dynamicObjectsParent).GetComponent<LocationDecorationController>();
                decorationInstance.gameObject.transform.position = Get3dPositionOfLocationHexLayer(location, decoration.layer);
                decorationInstance.SetUp(decoration);
                // The list for this position is created by the first decoration and extended by
                // the rest.
                if (createdLocationDecorationsDictionary.ContainsKey(location.Position))
                    createdLocationDecorationsDictionary[location.Position].Add(decorationInstance.gameObject);
                else
                    createdLocationDecorationsDictionary.Add(location.Position, new List<GameObject>() { decorationInstance.gameObject });
            }
        }

        /// <summary>
        /// Destroys each decoration object for the location and drops its entry. Locations without
        /// decorations are ignored.
        /// </summary>
        private void RemoveLocationDecorations(Location location)
        {
            if (createdLocationDecorationsDictionary.ContainsKey(location.Position))
            {
                // Walks backwards so RemoveAt does not shift the items still to be visited.
                for (int i = createdLocationDecorationsDictionary[location.Position].Count - 1; i >= 0; i--)
                {
                    Destroy(createdLocationDecorationsDictionary[location.Position][i]);
                    createdLocationDecorationsDictionary[location.Position].RemoveAt(i);
                }
                createdLocationDecorationsDictionary.Remove(location.Position);
            }
        }

        /// <summary>
        /// removes all the tiles associated with the location
        /// </summary>
        private void ClearTile(Location location)
        {
            // Setting null on every layer's z slot removes all art for the location, including
            // feature and transition layers.
            foreach (HexMapLayer mapLayer in MapLayers)
                terrain.SetTile(GetLocationHexPosition(location, mapLayer), null);
        }

        /// <summary>
        /// Empties the terrain and fog tilemaps. Label, decoration and debug dictionaries are left
        /// as they are.
        /// </summary>
        public void ClearAllTiles()
        {
            terrain.ClearAllTiles();
            fogOfWarFaded.ClearAllTiles();
        }

        /// <summary>
        /// Picks edge art for a coastline, river, lava flow or chasm. It reuses the cached variant
        /// index through the ref parameter when still valid, otherwise picks at random and writes
        /// it back.
        /// </summary>
        private Tile GetHexSegmentArt(string edgeIndex, ref int cachedArtID, List<EdgeSegment> segments)
        {
            // don't take the cached art if it's out of range. reselect
            EdgeSegment targetSegment = segments.FirstOrDefault(es => es.edgeDirections == edgeIndex);
            // No segment for this edge pattern gives null, and callers then draw nothing or fall
            // back.
            if (targetSegment == null)
            {
                DLogger.Log(edgeIndex + " not found in " + segments + "!");
                return null;
            }

            // A segment with no tiles also gives null.
            if (targetSegment.edgeTiles.Count <= 0)
            {
                DLogger.Log(edgeIndex + " no tiles Found in HexMap Prefab!");
                return null;
            }

            int segmentIndex;
            // The cached index is kept only if it still points into the list. For example, index 5
            // with only 3 tiles is replaced by a new random pick.
            if (cachedArtID >= 0 && cachedArtID <= targetSegment.edgeTiles.Count - 1)
            {
                segmentIndex = cachedArtID;
            } else {
                segmentIndex = utility.RandomRange(0, targetSegment.edgeTiles.Count - 1);
                cachedArtID = segmentIndex;
            }
            return targetSegment.edgeTiles[segmentIndex];
        }

        /// <summary>
        /// Same caching idea as GetHexSegmentArt, but for roads, using the location's road pattern
        /// and its roadType field.
        /// </summary>
        private Tile GetRoadSegment(Location center)
        {
            RoadSegment targetSegment = roadSegments.FirstOrDefault(rs => rs.roadDirections == center.road);
            // An unknown road pattern is logged and drawn with the first tile of the last road
            // segment in the list, without touching roadType.
            if (targetSegment == null)
            {
                DLogger.Log(center.road + " not found!");
                return roadSegments.Last().roadTiles.FirstOrDefault();
            }

            int segmentIndex;
            // An out-of-range roadType, such as the initial value if it is negative, causes a
            // random pick that is stored back on the location.
            if (center.roadType >= 0 && center.roadType <= targetSegment.roadTiles.Count - 1)
            {
                segmentIndex = center.roadType;
            }
            else
            {
                segmentIndex = utility.RandomRange(0, targetSegment.roadTiles.Count - 1);
                center.roadType = segmentIndex;
            }
            return targetSegment.roadTiles[segmentIndex];
        }
        /// <summary>
        /// Returns every feature tileset whose type matches the given feature.
        /// </summary>
        private List<FeatureTiles> GetFeatureHexTilesOfType(EnvironmentFeatures feature)
        {
            return featureTiles.Where(x => x.type == feature).ToList();
        }

        /// <summary>
        /// Returns the first tileset matching season, feature, shape and base environment. It also
        /// fills comparisonData, which UpdateLocationHexTile compares with the location's cached
        /// history.
        /// </summary>
        private FeatureTiles GetRandomFeatureListTileset(out FeatureComparisonData comparisonData, Location location, EnvironmentFeatures rootFeatureType, EnvironmentFeatures terrainShape = EnvironmentFeatures.Default)
        {
            // Season here follows the location's adjusted temperature, with 0 or below counting as
            // winter.
            Season season = (location.GetAdjustedTemperature() <= 0f) ? Season.Winter : Season.Summer;

            BaseEnvironments baseEnvironment = location.Environment.environment;

            // comparisonData is filled before any early return, so callers get a filled-in record
            // even when no tileset is returned.
            comparisonData = new FeatureComparisonData();
            comparisonData.season = season;
            comparisonData.baseEnvironment = baseEnvironment;
            comparisonData.rootFeatureType = rootFeatureType;
            comparisonData.terrainShape = terrainShape;

            // Default and the enum's zero value mean no feature, so the result is null.
            if (rootFeatureType == EnvironmentFeatures.Default
            || rootFeatureType == 0)
                return null;

            // Volcano shapes are recorded as Mountain in the comparison data. The tileset search
            // below still uses the shape that was passed in.
            if (terrainShape == EnvironmentFeatures.VolcanoActive
            || terrainShape == EnvironmentFeatures.VolcanoDormant)
                comparisonData.terrainShape = EnvironmentFeatures.Mountain;


            var firstType = featureTiles.Where(x => x.seasonalVarient == season
                && x.type == rootFeatureType
                && x.baseTerrainShape == terrainShape
                && x.validBaseEnvironments.Contains(baseEnvironment)).FirstOrDefault();

                // When nothing matches, the search values are logged and the first tileset in the
                // list is returned, so a missing art set still draws something.
                if (firstType == null)
                {
                    Debug.Log($"Root Feature: {comparisonData.rootFeatureType}, TerrainShape: {comparisonData.terrainShape}, season: {comparisonData.season}, Base Environment: {comparisonData.baseEnvironment}");

                    return featureTiles[0];
                }

            return firstType;
        }

        // Given a base environment type, return the tile for it. 
        private TileBase GetEnvironmentTileType(Location location, bool isWinter = false)
        {
            // Picks the base art for the location's environment and season, and remembers the
            // chosen variant on the location separately for winter and for the rest of the year.
            BaseEnvironments environment = location.Environment.environment;
            var environmentTile = environmentTiles.Where(x => x.isWinterVarient == isWinter && x.type == environment).FirstOrDefault();
            // A blank Tile is made as the result for when no tileset matches this environment and
            // season.
            TileBase newTileArt = UnityEngine.ScriptableObject.CreateInstance("Tile") as TileBase;

            if (environmentTile != null)
            {
                int newEnvironmentTileID;
                // Winter and non-winter indices are kept in separate dictionaries, so snow changes
                // the art without losing the summer pick.
                if (isWinter)
                {
                    // Each environment gets its own stored index, so a hex keeps a pick for every
                    // environment it has had.
                    if (!location.winterBaseEnvironmentTileID.ContainsKey(environment))
                        location.winterBaseEnvironmentTileID[environment] = Defiance.utility.Random(environmentTile.tiles.Count - 1);
                    newEnvironmentTileID = location.winterBaseEnvironmentTileID[environment];
                    // A stored index past the end of the list is clamped to the last tile and
                    // saved. For example, stored 5 with 3 tiles becomes 2.
                    if (newEnvironmentTileID >= environmentTile.tiles.Count)
                    {
                        DLogger.Error("Tried to get a nonexistent environment tile. Looks like we used to have a"
                        + " tile by this count, but it doesn't exist anymore. Resetting to the last available environment tile of this type.");
                        newEnvironmentTileID = environmentTile.tiles.Count - 1;
                        location.winterBaseEnvironmentTileID[environment] = newEnvironmentTileID;
                    }
                }
                else
                {
                    if (!location.baseEnvironmentTileID.ContainsKey(environment))
                        location.baseEnvironmentTileID[environment] = Defiance.utility.Random(environmentTile.tiles.Count - 1);
                    newEnvironmentTileID = location.baseEnvironmentTileID[environment];
                    if (newEnvironmentTileID >= environmentTile.tiles.Count)
                    {
                        DLogger.Error("Tried to get a nonexistent environment tile. Looks like we used to have a"
                        + " tile by this count, but it doesn't exist anymore. Resetting to the last available environment tile of this type.");
                        newEnvironmentTileID = environmentTile.tiles.Count - 1;
                        location.baseEnvironmentTileID[environment] = newEnvironmentTileID;
                    }
                }
                // The stored index is valid here, either as saved or just clamped.
                newTileArt = environmentTile.tiles[newEnvironmentTileID];
            }
            return newTileArt;
        }
        #endregion

        #region Logic based on player location
        /// <summary>
        /// Works out how close a location is to a town, stores the result in townVicinity and
        /// broadcasts it.
        /// </summary>
        public void UpdateTownVicinity(Location location)
        {
            // AwayFromTowns is the fallback when no town lies within two hexes.
            TownVicinity newVicinity = TownVicinity.AwayFromTowns;
            bool townHere = location.GetTownAtLocation() != null;
            bool topLevel = location.ParentLocation == null;
            // Checked in order: inside a town, on a top-level town hex (told apart by whether the
            // hex map is showing), next to a town, exactly two hexes from one.
            if (location is Town)
                newVicinity = TownVicinity.InTown;
            else if (townHere && topLevel)
                if (HUDController.Instance.IsHexMapShowing)
                    newVicinity = TownVicinity.OnTownTile;
                else
                    newVicinity = TownVicinity.TownLocationView;
            else if (location.GetAdjacentHexes().Where(neighbor => neighbor.GetTownAtLocation() != null).Any())
                newVicinity = TownVicinity.NeighborTownTile;
            else if (World.GetLocationAtExactRange(location, 2).Where(d => d.GetTownAtLocation() != null).Any())
                newVicinity = TownVicinity.NearTownTile;

            // The broadcast is sent on every call, even when the vicinity has not changed.
            townVicinity = newVicinity;
            Messenger<TownVicinity>.Broadcast(Events.TownVicinityChanged, newVicinity);
        }
        #endregion
    }
}
