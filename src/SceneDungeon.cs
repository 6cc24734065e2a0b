/*
 * Runs the dungeon exploration scene: initialization subscribes to game messages, builds the
 * current room through DunGen and starts a highlight-refresh coroutine, and close undoes those
 * subscriptions. Each frame, keyboard and mouse input becomes room moves, level changes or clicks
 * on room features, and MoveThrottle spaces out moves. Entering a room regenerates the layout when
 * doors or levers cannot be seen from the camera. It then hides treasure and loot using seeds
 * built from the dungeon name and card coordinates, and refreshes water, maps, ambient sound and
 * trap outlines. The dungeon field holds the shared state, and static console helpers reach the
 * scene through currentDungeonScene.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using JetBrains.Annotations;
using static UnityEngine.EventSystems.EventTrigger;
using Defiance;
using System.Threading.Tasks;
using QFSW.QC;

namespace Archmage
{
    /// <summary>
    /// Its overrides of InitializeInternal, CloseInternal, UpdateGUI, ShouldDarkenBehindHUD,
    /// KeyHandler and SceneUpdate are its hooks into Scene; the Unity callbacks OnEnable and
    /// OnDisable handle the audio listener.
    /// </summary>
    public class SceneDungeon : Scene
    {
        /// <summary>
        /// Move, GoDownADungeonLevel and GoUpADungeonLevel call Reset only when they finish, and
        /// every move entry point checks IsCurrentlyThrottled first, so a second move that starts
        /// within the throttle time of the last completed move is dropped.
        /// </summary>
        private MoveThrottle moveThrottle = new MoveThrottle();
        /// <summary>
        /// Looked up in OnEnable so OnDisable can turn its AudioListener back on.
        /// </summary>
        private GameObject mainCamera;
        [CanBeNull]
        [NonSerialized]
        public Dungeon dungeon = null;
        /// <summary>
        /// Registered as a DunGen.debug observer on initialization and removed on close, so it only
        /// receives generation output while the scene is open.
        /// </summary>
        private DunGenDebugFullLog dunGenLog = new DunGenDebugFullLog();
        /// <summary>
        /// Created fresh on every initialization; LoadRoom builds a room model's objects in the
        /// scene, which CanSee then raycasts against, and Regenerate returns a replacement model.
        /// </summary>
        public DunGen dg;

        /// <summary>
        /// Shown by OnConversationStarted and hidden by OnConversationEnded.
        /// </summary>
        [GetByTag("DialogueMenuCanvas")]
        [SerializeField] private GameObject dialogueMenuCanvas;
        /// <summary>
        /// Redrawn by UpdateMap together with dungeonMap, with the player's light buff passed in.
        /// </summary>
        [GetByTag("MiniMap")]
        [SerializeField] private DungeonMinimap minimap;

        /// <summary>
        /// Water plane whose height UpdateWater sets from the card's WaterLevel; the rising-water
        /// coroutine reads its y position.
        /// </summary>
        [GetByTag("Water")]
        [SerializeField] private GameObject water;

        /// <summary>
        /// The wrapper that mouse hover last highlighted; HighlightSelectedRoomFeature compares
        /// against it to skip repeat work, and any UnhighlightRoomFeature call clears it.
        /// </summary>
        private RoomFeatureWrapper currentlyHighlightedRoomFeature = null;

        /// <summary>
        /// The four movement flags are rebuilt from the current card's allowed directions by
        /// CheckAllowedMovementDirections before Move reads them.
        /// </summary>
        private bool canMoveNorth;
        private bool canMoveEast;
        private bool canMoveSouth;
        private bool canMoveWest;
        /// <summary>
        /// Rays for mouse picking and for CanSee start from this camera, and the room pan moves its
        /// transform.
        /// </summary>
        [GetByTag("DungeonCamera")]
        [SerializeField] public Camera dungeonCamera;

        /// <summary>
        /// Shown only when the current card allows moving south, along with the south door light.
        /// </summary>
        [GetByTag("SouthButton")]
        [SerializeField] GameObject southButton;
        [GetByTag("SouthDoorLight")]
        [SerializeField] private GameObject southDoorLight;

        /// <summary>
        /// Same tag as southButton; only the alpha of this image changes, on hover.
        /// </summary>
        [GetByTag("SouthButton")]
        [SerializeField] Image southButtonImage;

        [GetByTag("PlayerCoordinate")]
        [SerializeField] private GameObject playerCoordinate = null;
        /// <summary>
        /// Fetched only in dev mode; outside dev mode the coordinate object is hidden.
        /// </summary>
        private TMPro.TextMeshProUGUI playerCoordinateText;
        /// <summary>
        /// Its colour tweens between clear and black to fade room transitions in and out.
        /// </summary>
        [GetByTag("FadeBlackImage")]
        [SerializeField] Image fadeBlackImage;

        // Handle the fact that a click happened on a RoomFeature when the mouse is released
        private RoomFeatureDungeon clickCandidate;
        /// <summary>
        /// Passed to dungeonMap.Generate so the large map can show every card; flipped by
        /// ToggleAllMapVisibility.
        /// </summary>
        private bool canSeeEntireMap = false;

        /// <summary>
        /// Set on each initialization; the static console helpers act through it, so they need a
        /// scene to have been initialized first.
        /// </summary>
        private static SceneDungeon currentDungeonScene;

        /// <summary>
        /// The large map; SceneUpdate zooms it with the scroll wheel and the up/down arrows page it
        /// through levels.
        /// </summary>
        [GetByTag("DungeonMap")]
        [SerializeField] private DungeonMinimap dungeonMap;

        /// <summary>
        /// Same tag as dungeonCamera; switches between the underwater and normal camera effect.
        /// </summary>
        [GetByTag("DungeonCamera")]
        [SerializeField] private DungeonCamera cameraScript;

        /// <summary>
        /// Kept so CloseInternal can stop the exact coroutine instance started during
        /// initialization.
        /// </summary>
        private IEnumerator coroutinePeriodicallyHighlightAllVisibleSearchables = null;

        protected override void InitializeInternal()
        {
            // Paired with RemoveObserver in CloseInternal.
            DunGen.debug.AddObserver(dunGenLog);
            SetAmbientOcclusion();
            
            sceneName = "Dungeon";
            // Taken from the global current dungeon before anything else reads the field.
            dungeon = Dungeons.CurrentDungeon;
            // Static helpers started from the console use this reference, so it always points at
            // the most recently initialized scene.
            currentDungeonScene = this;
            // Clears leftover water coroutine, camera effect, camera rotation and audio before the
            // new room is built.
            StopOldRoomLogic();
            // A new DunGen instance per scene initialization; all later LoadRoom and Regenerate
            // calls go through it.
            dg = UnityEngine.ScriptableObject.CreateInstance<DunGen>();

            // Remove the inventory carryover status effect, which is meant to only last a single combat
            if (HUDController.Instance.previousSceneName == "Combat")
            {
                Game.Instance.player.MaxOutStress();
            }
            // Pass through earlier dungeon setup steps
            else
            {
                // Calls the setter with the card the dungeon already holds, so only the setter's
                // own side effects run again.
                dungeon.SetCurrentCard(dungeon.currentCard);
            }

            dungeon.CheckLightAndShowNotice();
            Game.Instance.CheckTutorial(Tutorial.Dungeon);

            // Movement flags start cleared; Move recomputes them from the card before each use.
            canMoveNorth = false;
            canMoveSouth = false;
            canMoveEast = false;
            canMoveNorth = false;

            // Builds the room, hides treasure, updates water, sound and traps, and counts the room
            // as explored on first entry.
            GenerateAndEnterCurrentRoom();

            // A water level of 2.8 or more is the same threshold ShouldDarkenBehindHUD and
            // UpdateWater treat as fully underwater, so the action point counter is shown at once.
            if (dungeon != null && dungeon.currentCard.WaterLevel >= 2.8f)
            {
                LoggerEx.Log("Player is under water after bashing a door open.");
                Messenger<bool>.Broadcast(Events.ShowActionPoints, true);
            }

            // Each listener added here has a matching RemoveListener in CloseInternal, passing the
            // same method so the same delegate is removed.
            Messenger.AddListener(Events.UseItem, OnUseItem);
            Messenger<string>.AddListener(Events.Action, Action);
            Messenger<RoomFeature, string, string>.AddListener(Events.QueueAction, QueueAction);
            Messenger<Buff>.AddListener(Events.PlayerBuffAdded, OnPlayerBuffAdded);
            Messenger.AddListener(Events.TrapsRevealed, OnCastArcaneInsight);
            Messenger.AddListener(Events.UncoverMap, UncoverMap);

            Messenger.AddListener(Events.OpenNPCDialog, OnConversationStarted);
            Messenger.AddListener(Events.HideNPCDialog, OnConversationEnded);

            Messenger.AddListener(Events.DungeonMapUsed, UpdateMap);
            Messenger.AddListener(Events.DungeonDownArrowClicked, DungeonDownArrowClicked);
            Messenger.AddListener(Events.DungeonUpArrowClicked, DungeonUpArrowClicked);
            // Refresh interval of 0.2 seconds of real time.
            this.coroutinePeriodicallyHighlightAllVisibleSearchables = PeriodicallyHighlightAllSelectableRoomFeatures(0.2f);
            StartCoroutine(this.coroutinePeriodicallyHighlightAllVisibleSearchables);
        }

        protected override void CloseInternal()
        {
            // Removals mirror the subscriptions made in InitializeInternal.
            Messenger.RemoveListener(Events.UseItem, OnUseItem);
            Messenger<string>.RemoveListener(Events.Action, Action);
            Messenger<RoomFeature, string, string>.RemoveListener(Events.QueueAction, QueueAction);
            Messenger<Buff>.RemoveListener(Events.PlayerBuffAdded, OnPlayerBuffAdded);
            Messenger.RemoveListener(Events.TrapsRevealed, OnCastArcaneInsight);
            Messenger.RemoveListener(Events.UncoverMap, UncoverMap);
           
            Messenger.RemoveListener(Events.OpenNPCDialog, OnConversationStarted);
            Messenger.RemoveListener(Events.HideNPCDialog, OnConversationEnded);
            
            // The large map is hidden on close so it is not left on screen once the scene's map
            // listeners are gone.
            Messenger.Broadcast(Events.HideDungeonMap);
                        
            Messenger.RemoveListener(Events.DungeonMapUsed, UpdateMap);
            Messenger.RemoveListener(Events.DungeonDownArrowClicked, DungeonDownArrowClicked);
            Messenger.RemoveListener(Events.DungeonUpArrowClicked, DungeonUpArrowClicked);

            DunGen.debug.RemoveObserver(dunGenLog);
            // Stops room audio and water effects so nothing from the last room keeps playing after
            // close.
            StopOldRoomLogic();
            // Uses the stored IEnumerator because a coroutine started from an IEnumerator can only
            // be stopped with that same instance.
            StopCoroutine(coroutinePeriodicallyHighlightAllVisibleSearchables);
        }

        void OnEnable()
        {
            mainCamera = GameObject.Find("Main Camera");
            // Flips rather than sets, so a main camera listener that was on goes off while this
            // scene is enabled; OnDisable always turns it back on.
            if (mainCamera != null) mainCamera.GetComponent<AudioListener>().enabled = !mainCamera.GetComponent<AudioListener>().enabled;
        }

        void OnDisable()
        {
            // Restores the main camera's listener however OnEnable left it.
            if (mainCamera != null) mainCamera.GetComponent<AudioListener>().enabled = true;
        }

        public override void UpdateGUI()
        {
            // Shows the minimap, then refreshes the dev coordinate text, location stats and the
            // location title from the dungeon's display name.
            Messenger.Broadcast(Events.ShowDungeonMiniMap);
            
            if (Constants.DevMode)
            {
                playerCoordinateText = playerCoordinate.GetComponent<TMPro.TextMeshProUGUI>();
            }
            else
            {
                playerCoordinate.SetActive(false);
            }

            Game.Instance.player.currentLocation.DisplayLocationStats();
            if (Dungeons.CurrentDungeon != null)
            {
                string locationName = Dungeons.CurrentDungeon.GetDisplayName();
                HUDController.Instance.SetLocationTitleToCurrentPlayerLocation(locationName);
            }

        }

        public override bool ShouldDarkenBehindHUD()
        {
            // Each null guard logs an error and returns false, so an invalid game state leaves the
            // room lit rather than throwing.
            if (Game.Instance == null)
            {
                DLogger.Error(450, $"{nameof(Game)}.{nameof(Game.Instance)} was null. The game is in an invalid state. Not darkening the room.", ProcessTag.View);
                return false;
            }

            if (Game.Instance.player == null)
            {
                DLogger.Error(451, $"{nameof(Game.Instance.player)} was null. The game is in an invalid state. Not darkening the room.", ProcessTag.View);
                return false;
            }

            if (dungeon == null)
            {
                DLogger.Error(452, $"{nameof(dungeon)} was null. The game is in an invalid state. Not darkening the room.", ProcessTag.View);
                return false;
            }

            if (dungeon.currentCard == null)
            {
                DLogger.Error(453, $"{nameof(dungeon.currentCard)} was null. The game is in an invalid state. Not darkening the room.", ProcessTag.View);
                return false;
            }

            // Returns true only when the dungeon requires light and the player has no light buff,
            // the room is neither entrance nor exit, and torches are unlit; for example, a
            // non-spell light buff in a room at water level 3.0 is discounted, so the room darkens
            // unless it is an entrance or exit.
            bool playerHasLightBuff = Game.Instance.player.IsBuffActive(BuffType.Light);
            bool isExitOrEntrance = dungeon.currentCard.cardType == CardType.Entrance || dungeon.currentCard.cardType == CardType.Exit;
            bool arePlayerTorchesLit = dungeon.currentCard.GetTorchesAreLit();

            // Only Lantern spell light buffs count when you're underwater.
            if (dungeon.currentCard.WaterLevel >= 2.8f)
            {
                // Spell-sourced light buffs keep the light underwater; any other light buff is
                // ignored.
                if (Game.Instance.player.GetActiveBuffs(BuffType.Light).Any(x => x.source is Spell) == false)
                    playerHasLightBuff = false;

                arePlayerTorchesLit = false; // Torches aren't lit by magic. They should not work in dungeon levels that are fully underwater.
            }

            // All four conditions must hold to darken; any light source, or standing in an
            // entrance or exit, keeps the room lit.
            return dungeon.requiresLight &&
                playerHasLightBuff == false && 
                isExitOrEntrance == false && 
                arePlayerTorchesLit == false;
        }

        public override void KeyHandler()
        {
            // Base key handling runs first on every call.
            base.KeyHandler();

            // Toggle ability to move through doors by clicking them 
            bool shiftKeyDown = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

            if (Input.GetKeyUp(Keys.Down) || Input.GetKeyDown(Keys.S))
            {
                // Dev mode with shift calls Move directly with no door, skipping door clicks,
                // patrol and encounter checks; Move still refuses directions the card does not
                // allow.
                if (Constants.DevMode && shiftKeyDown)
                {
                    Move(WallFacing.South, null);

                    return;
                }
                
                // Normal movement clicks the door on that wall, letting the door's own click logic
                // decide whether to move.
                MoveWithDoorsOnClick(WallFacing.South);

                return;
            }
            else if (Input.GetKeyUp(Keys.Up) || Input.GetKeyDown(Keys.W))
            {
                // Shift with up changes level on stair cards in any mode; on other cards it only
                // moves north in dev mode and otherwise does nothing.
                if (shiftKeyDown)
                {
                    switch (dungeon.currentCard.cardType)
                    {
                        case CardType.Entrance:
                        case CardType.StairwayUp:
                            GoUpADungeonLevel();

                            return;
                        
                        case CardType.StairwayDown:
                            GoDownADungeonLevel();

                            return;
                    }

                    if (Constants.DevMode)
                    {
                        Move(WallFacing.North, null);

                        return;
                    }

                    return;
                }
                else
                {
                    // Without shift, up behaves like the other directions and clicks the north
                    // door.
                    MoveWithDoorsOnClick(WallFacing.North);

                    return;
                }
            }
            else if (Input.GetKeyUp(Keys.Left) || Input.GetKeyDown(Keys.A))
            {
                if (Constants.DevMode && shiftKeyDown)
                {
                    Move(WallFacing.West, null);

                    return;
                }
                
                MoveWithDoorsOnClick(WallFacing.West);

                return;
            }
            else if (Input.GetKeyUp(Keys.Right) || Input.GetKeyDown(Keys.D))
            {
                if (Constants.DevMode && shiftKeyDown)
                {
                    Move(WallFacing.East, null);

                    return;
                }
                MoveWithDoorsOnClick(WallFacing.East);

                return;
            }

            // Hold down ALT to temporarily highlight all selectable room features in the room if the user preference isn't set to always highlight.
            if (ApplicationMaster.Instance.Settings.alwaysHighlightSearchables == false &&
                ApplicationMaster.Instance.Settings.altKeyDungeonHighlightSearchables == true)
            {
                if (Input.GetKey(Keys.ShowAllSelectables) || Input.GetKey(Keys.ShowAllSelectablesAlternative))
                {
                    // While the key is held, the scene roots are scanned on every call and every
                    // clickable, highlightable feature is outlined again.
                    var allSceneRootObjects = gameObject.scene.GetRootGameObjects().ToList();
                    var allClickableRoomFeatures = GetAllClickableRoomFeatureWrappers(allSceneRootObjects);

                    if (allClickableRoomFeatures.Count > 0)
                    {
                        HighlightAllSelectableRoomFeatures(allClickableRoomFeatures);
                    }
                }
                // Unhighlight selectables once the key is released (this is intentional, there are halves of ifs)
                else if (Input.GetKeyUp(Keys.ShowAllSelectables) || Input.GetKeyDown(Keys.ShowAllSelectablesAlternative))
                {
                    // On release, both the clickable features and anything still marked
                    // highlighted are cleared; a wrapper found in both lists is simply
                    // unhighlighted twice, repeating the same property sets.
                    var allSceneRootObjects = gameObject.scene.GetRootGameObjects().ToList();

                    var allClickableRoomFeatureWrappers = GetAllClickableRoomFeatureWrappers(allSceneRootObjects);
                    var alreadyHighlightedFeatureWrappers = this.GetAllHighlightedRoomFeatureWrappers(allSceneRootObjects);
                    allClickableRoomFeatureWrappers.AddRange(alreadyHighlightedFeatureWrappers);

                    if (allClickableRoomFeatureWrappers.Count > 0)
                    {
                        UnhighlightAllHighlightedRoomFeatures(allClickableRoomFeatureWrappers);
                    }
                }
            }
        }

        private List<RoomFeatureWrapper> GetAllClickableRoomFeatureWrappers(List<GameObject> rootSceneObjects)
        {
            // Collects wrappers whose feature is clickable and passes the scene's highlight rule,
            // the same filter HandleMouseInput uses, so what ALT highlights matches what a click
            // accepts.
            List<RoomFeatureWrapper> wrappers = new List<RoomFeatureWrapper>();

            foreach (var rootSceneObject in rootSceneObjects)
            {
                // GetComponentsInChildren without arguments skips inactive objects, so hidden
                // features are never collected.
                foreach (var roomFeatureWrapper in rootSceneObject.GetComponentsInChildren<RoomFeatureWrapper>())
                {
                    if (roomFeatureWrapper.roomFeature.IsClickable() && this.ShouldHighlight(roomFeatureWrapper.roomFeature))
                    {
                        wrappers.Add(roomFeatureWrapper);
                    }
                }
            }

            return wrappers;
        }

        private List<RoomFeatureWrapper> GetAllHighlightedRoomFeatureWrappers()
        {
            // Convenience overload that scans all root objects of this scene.
            return this.GetAllHighlightedRoomFeatureWrappers(gameObject.scene.GetRootGameObjects().ToList());
        }

        private List<RoomFeatureWrapper> GetAllHighlightedRoomFeatureWrappers(List<GameObject> rootSceneObjects)
        {
            // Selects by the isHighlighted flag that HighlightRoomFeature sets and
            // UnhighlightRoomFeature clears, not by whether an Outline component is present.
            List<RoomFeatureWrapper> wrappers = new List<RoomFeatureWrapper>();

            foreach (var rootSceneObject in rootSceneObjects)
            {
                foreach (var roomFeatureWrapper in rootSceneObject.GetComponentsInChildren<RoomFeatureWrapper>())
                {
                    // Don't need to check for clickable because if somehow a non-clickable thing was highlighted it's fine to remove its highlight.
                    if (roomFeatureWrapper.roomFeature.isHighlighted)
                    {
                        wrappers.Add(roomFeatureWrapper);
                    }
                }
            }

            return wrappers;
        }

        public void ToggleAllMapVisibility()
        {
            // Flips the flag and redraws both maps at once so the change shows without waiting for
            // another event.
            this.canSeeEntireMap = !this.canSeeEntireMap;
            this.UpdateMap();
        }

        public override void SceneUpdate()
        {
            // Quantum Console Interfering with Dungeon's controls
            if (ApplicationMaster.Instance.IsQuantumConsoleActive)
            {
                return;
            }
            
            HandleMouseInput();

            // Scroll values with magnitude 0.01 or less are ignored; larger ones go to ZoomInOut
            // unchanged, with sign giving direction.
            float minimumScrollSensitivityToZoomMap = 0.01f;
            float mouseScroll = Input.GetAxis("Mouse ScrollWheel");
            if (Mathf.Abs(mouseScroll) > minimumScrollSensitivityToZoomMap)
            {
                dungeonMap.ZoomInOut(mouseScroll);
            }
        }

        private IEnumerator PeriodicallyHighlightAllSelectableRoomFeatures(float interval)
        {
            // Runs until CloseInternal stops it. With always-highlight on, it clears and
            // re-highlights every interval so features that become clickable or stop being
            // clickable are picked up; with it off, it clears once and suspends until the setting
            // is turned back on.
            while (true)
            {
                if (ApplicationMaster.Instance.Settings.alwaysHighlightSearchables)
                {
                    UnhighlightAllHighlightedRoomFeatures();
                    HighlightAllSelectableRoomFeatures();

                    // Real-time waiting keeps the refresh going even when time scale is zero.
                    yield return new WaitForSecondsRealtime(interval);    
                }
                else
                {
                    UnhighlightAllHighlightedRoomFeatures();

                    // We paused here indefinitely, now we are going to wait to unpause
                    yield return new WaitUntil(() => ApplicationMaster.Instance.Settings.alwaysHighlightSearchables == true);
                }
             }
        }

        private void HandleMouseInput()
        {
            bool didMouseButtonGoDown = Input.GetMouseButtonDown(0);
            bool didMouseButtonGoUp = Input.GetMouseButtonUp(0);

            // A release that the application has flagged as a drag ends this call early, before
            // hover highlighting and before clickCandidate is cleared.
            if (didMouseButtonGoUp && ApplicationMaster.Instance.registerLeftClicks == false) {
                DLogger.Log("Click ignored - dragged too far from initial mouse down event.", ProcessTag.View);
                
                return;
            }
            
            // Unbounded ray from the dungeon camera through the mouse position; only the first
            // collider hit counts, so anything in front of a feature blocks it.
            bool didRaycastHitGameObject = Physics.Raycast(
                dungeonCamera.ScreenPointToRay(Input.mousePosition),
                out RaycastHit hit);

            // Pointer over UI suppresses all world picking, so the room behind a panel cannot be
            // hovered or clicked.
            bool isMouseHoveringOverUI = EventSystem.current.IsPointerOverGameObject();

            RoomFeatureDungeon roomFeature = null;
            RoomFeatureWrapper roomFeatureWrapper = null;
            GameObject gameObject = null;
            bool isRoomFeature = false;
            bool isRoomFeatureClickable = false;

            if (didRaycastHitGameObject && !isMouseHoveringOverUI)
            {
                gameObject = hit.collider.gameObject;

                // Searching parents lets a hit on any child mesh of a feature resolve to its
                // wrapper.
                roomFeatureWrapper = hit.collider.GetComponentInParent<RoomFeatureWrapper>();

                if (roomFeatureWrapper != null)
                {
                    roomFeature = roomFeatureWrapper.roomFeature;
                }

                isRoomFeature = roomFeature != null;
                // Uses the same clickable-and-highlightable rule as the highlight scans, so
                // anything that hovers highlighted can also be clicked.
                isRoomFeatureClickable = isRoomFeature && roomFeature.IsClickable() && this.ShouldHighlight(roomFeature);
            }

            // Hover highlighting applies only when the coroutine is not managing highlights; when
            // the pointer leaves a clickable feature, every highlighted feature is cleared, not
            // only the hovered one.
            if (ApplicationMaster.Instance.Settings.alwaysHighlightSearchables == false)
            {
                if (isRoomFeatureClickable)
                {
                    HighlightSelectedRoomFeature(roomFeatureWrapper);
                }
                else if (currentlyHighlightedRoomFeature != null)
                {
                    var allSceneRootObjects = this.gameObject.scene.GetRootGameObjects().ToList();

                    List<RoomFeatureWrapper> alreadyHighlightedFeatureWrappers = this.GetAllHighlightedRoomFeatureWrappers(allSceneRootObjects);

                    if (alreadyHighlightedFeatureWrappers.Count > 0)
                    {
                        UnhighlightAllHighlightedRoomFeatures(alreadyHighlightedFeatureWrappers);
                    }
                }
            }

            // 
            // Determine our click-intent.
            // Did the player click down on a room feature?
            // Remember this room feature as our candidate for "clicked on" and
            // then advance to clicked when they releaes the mouse within bounds.
            // 

            if (didMouseButtonGoDown)
            {
                // A press over anything not clickable leaves clickCandidate untouched; it is still
                // cleared on the next release.
                if (isRoomFeatureClickable)
                {
                    clickCandidate = roomFeature;
                }
            }

            if (didMouseButtonGoUp)
            {
                // For example, pressing on a chest and releasing over a door compares door with
                // chest, fails, and the click is logged as ignored instead of opening either.
                bool isSameRoomFeatureWeSelected = roomFeature == clickCandidate;

                if (isRoomFeatureClickable && isSameRoomFeatureWeSelected)
                {
                    DLogger.Log("Clicked on " + roomFeature.name + ".", ProcessTag.View);

                    // The feature's own click handling receives this scene, so it can call back
                    // into Move, SpringTrap and similar methods.
                    roomFeature.OnClick(this);

                }
                else
                {
                    // 
                    // Someone clicked on nothing and wondered why it didn't work. By logging here we can provide that info.
                    // 

                    LogReasonClickIgnored(didRaycastHitGameObject, isMouseHoveringOverUI, isRoomFeature, isRoomFeatureClickable, isSameRoomFeatureWeSelected, gameObject, roomFeature);
                }

                // Cleared after every handled release, clicked or not, so the next click needs a
                // fresh press.
                clickCandidate = null;
            }
        }

        private void LogReasonClickIgnored(bool hitGameObject, bool isOverUI, bool isRoomFeature, bool isRoomFeatureClickable, bool isSameRoomFeatureWeSelected, GameObject gameObject, RoomFeatureDungeon roomFeature)
        { 
            // Checks run in the same order as the flags were computed in HandleMouseInput, so the
            // first failing condition is reported; the fallback text stays only if every flag
            // passed.
            string reason = "???";

            if (!hitGameObject)
            {
                reason = "No game object was hit by the raycast.";
            }
            else if (isOverUI)
            {
                reason = "Clicked on UI.";
            }
            else if (isRoomFeature == false)
            {
                reason = "GameObject " + gameObject.name + " has no associated RoomFeature.";
            }
            else if (isRoomFeatureClickable == false)
            {
                reason = "RoomFeature " + roomFeature.name + " is not clickable.";
            }
            else if (isSameRoomFeatureWeSelected == false)
            {
                reason = "RoomFeature " + roomFeature.name + " is not the original room feature we clicked down on.";
            }

            DLogger.Log("Click Ignored - " + reason, ProcessTag.View);
        }

        private void HighlightAllSelectableRoomFeatures()
        {
            // Scans the whole scene on each call; the coroutine calls this every refresh interval.
            var allSceneRootObjects = gameObject.scene.GetRootGameObjects().ToList();
            var allClickableRoomFeatures = GetAllClickableRoomFeatureWrappers(allSceneRootObjects);

            HighlightAllSelectableRoomFeatures(allClickableRoomFeatures);
        }

        /// <summary>
        /// Applies HighlightRoomFeature to each wrapper without touching
        /// currentlyHighlightedRoomFeature.
        /// </summary>
        private void HighlightAllSelectableRoomFeatures(List<RoomFeatureWrapper> roomFeatureWrappers)
        {
            foreach (var roomFeatureWrapper in roomFeatureWrappers)
            {
                HighlightRoomFeature(roomFeatureWrapper);
            }
        }

        private void UnhighlightAllHighlightedRoomFeatures()
        {
            // Finds every wrapper flagged highlighted and clears it, regardless of how it was
            // highlighted.
            UnhighlightAllHighlightedRoomFeatures(GetAllHighlightedRoomFeatureWrappers());
        }

        private void UnhighlightAllHighlightedRoomFeatures(List<RoomFeatureWrapper> roomFeatureWrappers)
        {
            foreach (var roomFeatureWrapper in roomFeatureWrappers)
            {
                UnhighlightRoomFeature(roomFeatureWrapper);
            }
        }

        private void HighlightSelectedRoomFeature(RoomFeatureWrapper roomFeatureWrapper)
            {
            // Returns early when the pointer stays on the same wrapper, so hovering does not redo
            // outlines every frame.
            if (roomFeatureWrapper == currentlyHighlightedRoomFeature)
            {
                return;
            }
            else
            {
                // UnhighlightRoomFeature clears currentlyHighlightedRoomFeature, so the new
                // wrapper must be assigned only after it runs.
                UnhighlightRoomFeature(roomFeatureWrapper);
            
                HighlightRoomFeature(roomFeatureWrapper);

                currentlyHighlightedRoomFeature = roomFeatureWrapper;
            }
        }

        private void HighlightRoomFeature(RoomFeatureWrapper roomFeatureWrapper)
        {
            // Marks the feature highlighted, picks the outline colour, and outlines the wrapper
            // itself and its child meshes.
            RoomFeatureDungeon roomFeature = roomFeatureWrapper.roomFeature;

            roomFeature.isHighlighted = true;

            Color roomFeatureColour;
            // Colour priority: blue when the feature has a click description, otherwise red for a
            // detected trap, otherwise yellow; a described feature with a detected trap therefore
            // shows blue.
            if (roomFeature.clickDescription != null && roomFeature.clickDescription != null)
            {
                // Blue, for Special Descriptions.
                roomFeatureColour = Color.blue;
            }
            else if (roomFeature.Trap != null && roomFeature.Trap.state == TrapState.Detected)
            {
                roomFeatureColour = Color.red;
            }
            else
            {
                roomFeatureColour = Color.yellow;
            }

            // Hovering any feature other than doors and stairways is what triggers the hover
            // tutorial check.
            if (roomFeature is not Door && roomFeature is not Stairway)
            {
                Game.Instance.CheckTutorial(Tutorial.DungeonHover);
            }

            // Highlight the clickable item.
            if (roomFeatureWrapper.GetComponent<MeshRenderer>() != null)
            {
                SetOutlineOn(roomFeatureWrapper.gameObject, roomFeatureColour, true);
            }

            // Highlight compounds under us.
            AddShaderToChilden(roomFeatureWrapper.gameObject, roomFeatureColour);
        }


        private void UnhighlightRoomFeature(RoomFeatureWrapper roomFeatureWrapper)
        {
            // Null-safe so callers may pass the current hover wrapper even when nothing is
            // highlighted.
            if (roomFeatureWrapper == null)
            {
                return;
            }

            // Disables outlines on the wrapper and its child meshes; the Outline components stay
            // attached for reuse.
            RemoveOutlineFrom(roomFeatureWrapper.gameObject);
            RemoveShaderFromChilden(roomFeatureWrapper.gameObject);

            // Clears the hover reference whichever wrapper it pointed to, so the next hover always
            // highlights afresh.
            if (currentlyHighlightedRoomFeature != null)
            {
                currentlyHighlightedRoomFeature = null;
            }

            // Clearing this flag is what removes the wrapper from
            // GetAllHighlightedRoomFeatureWrappers results.
            roomFeatureWrapper.roomFeature.isHighlighted = false;
        }

        private void CheckAllowedMovementDirections()
        {
            // Starts from all false so directions missing from the card's list stay blocked.
            canMoveNorth = false;
            canMoveEast = false;
            canMoveSouth = false;
            canMoveWest = false;

            // Adjacent cards are refreshed first so the allowed-direction list reflects the
            // current neighbours.
            dungeon.UpdateAdjacentCards();

            List<WallFacing> directions = dungeon.currentCard.GetAllowedDirections();

            foreach (WallFacing direction in directions)
            {
                switch (direction)
                {
                    case WallFacing.North:
                        canMoveNorth = true;

                        break;

                    case WallFacing.East:
                        canMoveEast = true;

                        break;

                    case WallFacing.South:
                        canMoveSouth = true;

                        break;

                    case WallFacing.West:
                        canMoveWest = true;

                        break;
                }
            }
        }

        // The move direction
        public void Move(WallFacing MoveDirection, Door door = null)
        {
            // Throttled calls return without logging and without restarting the cooldown.
            if (moveThrottle.IsCurrentlyThrottled()) return;

            Player.Log($"Moving in direction {MoveDirection} via door {door} -- BEGIN");
            // Rebuilds the allowed-direction flags and reads the one for the requested direction;
            // a blocked direction returns before any state changes and before the throttle resets.
            bool canMoveInDirection = false;
            CheckAllowedMovementDirections();
            switch (MoveDirection)
            {
                case WallFacing.North:
                    canMoveInDirection = canMoveNorth;

                    break;

                case WallFacing.East:
                    canMoveInDirection = canMoveEast;

                    break;

                case WallFacing.South:
                    canMoveInDirection = canMoveSouth;

                    break;

                case WallFacing.West:
                    canMoveInDirection = canMoveWest;

                    break;
            }

            if (!canMoveInDirection)
            {
                return; // DO NOT ALLOW movement in the input direction, stop it from happening.
            }

            // The old room's coroutine, camera effect and audio stop before the dungeon moves to
            // the new card.
            StopOldRoomLogic();
            // Saved before ProcessAction changes currentCard, because the flood check below
            // compares the room left with the room entered.
            dungeon.previousCard = dungeon.currentCard;
            bool waterStarted = false;
            // The enum name, such as North, is the action string the dungeon processes to change
            // cards.
            dungeon.ProcessAction(MoveDirection.ToString());
            dungeon.UpdateAdjacentCards();
            // Flooding spreads only when stepping through a real door from a fully flooded room
            // into one that is not; moves with a null door, such as dev and console moves, never
            // carry water.
            if (dungeon.previousCard.roomIsfullyFlooded == true && 
                dungeon.currentCard.roomIsfullyFlooded == false &&
                door != null)
            {
                switch (door.doorSharedData.GetDoorState())
                {
                    case DoorStates.Open:
                        // Make new room wet, and update our water source accordingly.
                        dungeon.currentCard.wet = true;
                        dungeon.currentCard.roomIsfullyFlooded = true;
                        // Setting 2.8 puts the room at the fully underwater threshold, and copying
                        // the source coordinates lets DrainWaterSource find this room later.
                        dungeon.currentCard.WaterLevel = 2.8f;
                        dungeon.currentCard.waterSourceX = dungeon.previousCard.waterSourceX;
                        dungeon.currentCard.waterSourceY = dungeon.previousCard.waterSourceY;
                        
                        // If the new room is the water drain room, then update the other rooms accordingly.
                        if (dungeon.currentCard.cardType == CardType.WaterDrainRoom)
                        {
                            LoggerEx.Log("The water drains and the water level in the other rooms lower!");

                            // Starting from the drain room with removeOldDirection false explores
                            // every allowed direction, resetting connected flooded rooms and
                            // draining the source if the chain reaches it.
                            CheckPathToWaterSource(dungeon.currentCard, WallFacing.East, false);
                        }
                        else
                        {
                            // Marks that the rising-water effect should start once the new room is
                            // built.
                            waterStarted = true;
                        }
                        break;
                    default:
                        // NOP - cannot flood past closed or locked doors.
                        break;
                }
            }

            // The pan reads door positions from the new room's model, so it must run after the
            // room is generated.
            GenerateAndEnterCurrentRoom();
            OnEnterRoomPanCamera(MoveDirection);

            if (waterStarted)
            {
                // Refills action points, puts the water plane just above the floor and starts the
                // coroutine that switches the camera effect as the plane passes height 2.
                Game.Instance.player.ActionPoints = Game.Instance.player.maxActionPoints;

                water.SetActive(true);
                water.transform.position = new Vector3(water.transform.position.x, 0.01f, water.transform.position.z);
                StartCoroutine("UpdateUnderWaterEffectGoingUp");
            }

            // Entering a flooded room while dry stores the player's action points on the dungeon,
            // shows the counter and refills to maximum; leaving flooded water sets action points
            // to 0 and hides the counter.
            if (dungeon.playerUnderWater == false && dungeon.currentCard.roomIsfullyFlooded)
            {
                dungeon.playerUnderWater = true;
                dungeon.playersActionPoints = Game.Instance.player.ActionPoints;
                Messenger<bool>.Broadcast(Events.ShowActionPoints, true);
                Game.Instance.player.ActionPoints = Game.Instance.player.maxActionPoints;
            }
            else if (dungeon.playerUnderWater == true && dungeon.currentCard.roomIsfullyFlooded == false)
            {
                dungeon.playerUnderWater = false;
                Game.Instance.player.ActionPoints = 0;
                Messenger<bool>.Broadcast(Events.ShowActionPoints, false);
            }

            Player.Log($"Moving in direction {MoveDirection} via door {door} -- END");
            // The cooldown counts from when the move finished, not when it started.
            moveThrottle.Reset();
        }

        public void MoveWithInitialCameraTransitions(Door door, WallFacing facing)
        {
            // Only checks the throttle; the Move run after the transition checks again and is what
            // resets it.
            if (moveThrottle.IsCurrentlyThrottled()) return;

            // The transition targets the door itself, so rooms where the door is not roughly centered still work.
            Vector3 transitionTarget = new Vector3(
                door.worldTransform.position.x,
                dungeonCamera.transform.position.y,
                door.worldTransform.position.z + GameObject.Find("Room").transform.position.z);

            // South doors do not use the door position; the camera instead steps 0.5 along +z from
            // where it is.
            if (facing == WallFacing.South)
            {
                transitionTarget = dungeonCamera.transform.position + new Vector3(
                    0f,
                    0f,
                    0.5f);
            }

            // The async transition is started without awaiting it, so this method returns at once
            // and Move runs after the fade and sound wait finish.
            this.StartCameraCoroutine(facing, transitionTarget, () => this.Move(facing, door), null);
        }

        public void MoveWithInitialCameraTransitions(Stairway stairway)
        {
            if (moveThrottle.IsCurrentlyThrottled()) return;

            // Same targeting as the door version, aimed at the stairway; the transition always
            // uses north.
            Vector3 transitionTarget = new Vector3(
                stairway.worldTransform.position.x,
                dungeonCamera.transform.position.y,
                stairway.worldTransform.position.z + GameObject.Find("Room").transform.position.z);

            StartCameraCoroutine(WallFacing.North, transitionTarget, () => this.MoveToNextFloor(), null);
        }

        private void MoveToNextFloor()
        {
            // Entrance and upward stairs go up, downward stairs go down, and every other card type
            // does nothing.
            switch (dungeon.currentCard.cardType)
            {
                case CardType.Entrance:
                case CardType.StairwayUp:
                    GoUpADungeonLevel();
                    
                    return;
                
                case CardType.StairwayDown:
                    GoDownADungeonLevel();

                    return;
            }
        }

        bool ShouldHighlight(RoomFeatureDungeon roomFeature)
        {
            // Lit torches make every feature in the room highlightable; otherwise each feature
            // decides for itself against the dungeon.
            if (dungeon.currentCard.GetTorchesAreLit())
            {
                return true;
            }
            
            return roomFeature.ShouldHighlight(dungeon);
        }


        /* DYNAMIC SIGNAL EVENTS */
        public void OnUseItem()
        {
            // Processes an empty action after an item is used; unlike Action, the map is not
            // redrawn afterwards.
            dungeon.ProcessAction("");
        }

        private void OnPlayerBuffAdded(Buff buff)
        {
            // Processing and redrawing the map lets a new light buff change the minimap, which
            // receives the light flag; any exception is logged instead of escaping the broadcast.
            try
            {
                dungeon.ProcessAction("");
                DisplayCard();
            }
            catch (System.Exception ex)
            {
                DLogger.Error(941, $"Error handling new player buff: {ex}", ErrorSeverity.MustFix, ProcessTag.View);
            }
        }

        private void OnTrapsRevealed()
        {
            // Same seed string as SpringTrap, so a trap created here from a fresh generator
            // matches the one SpringTrap would create for the same room; several traps in one call
            // draw in sequence from one generator.
            var trapRng = utility.NewRandom("room trap:" + dungeon.name + " " + dungeon.currentCard.x + " " + dungeon.currentCard.y + " " + dungeon.currentCard.dungeonLevel);

            // With Arcane Insight active, the player's total Arcane is added as a bonus to every
            // detection check in this pass.
            float arcaneInsightArcanaBonus = 0;
            if (Game.Instance.player.IsBuffActive(BuffType.ArcaneInsight))
            {
                arcaneInsightArcanaBonus = Game.Instance.player.GetTotalStatValue(Stat.Arcane);
            }
            
            // Get all room features that are trapped and have a gameObject
            var trappedFeatures = dungeon.currentCard.dungeonRoomModel.roomFeatures.Where(rf => rf.Trapped && rf.gameObject != null).ToList();
            foreach (var trappedRoomFeature in trappedFeatures)
            {
                if (trappedRoomFeature.Trap == null)
                {
                    // Seeded using the current room's x, y, level, and dungeon ID -
                    // the same room layout should always have the same trap.
                    trappedRoomFeature.Trap = Trap.Create(trapRng);
                }

                // Only undetected traps roll; a failed check leaves the trap undetected, so it
                // rolls again the next time this runs, on each room entry or Arcane Insight cast.
                if (trappedRoomFeature.Trap.state == TrapState.Undetected &&
                    Game.Instance.player.SkillCheck(Stat.DetectTrap, (float)trappedRoomFeature.Trap.detectDC, arcaneInsightArcanaBonus).Success == true)
                {
                    trappedRoomFeature.Trap.state = TrapState.Detected;
                }

                // Traps detected earlier are outlined again, so entering a room always re-shows
                // its known traps.
                if (trappedRoomFeature.Trap.state == TrapState.Detected)
                {
                    if (trappedRoomFeature.gameObject.GetComponent<MeshRenderer>() != null)
                    {
                        SetOutlineOn(trappedRoomFeature.gameObject, Color.red, true);
                    }

                    AddShaderToChilden(trappedRoomFeature.gameObject, Color.red);
                }
            }

            // All trapped features, detected or not, are passed for outline removal five seconds
            // later.
            StartCoroutine(RemoveTrapOutlinesAfter(5, trappedFeatures));
        }

        private void OnCastArcaneInsight()
        {
            // Casting Arcane Insight runs the same detection pass as entering a room.
            OnTrapsRevealed();
        }

        private IEnumerator RemoveTrapOutlinesAfter(float time, List<RoomFeatureDungeon> trappedObjects)
        {
            // Scaled-time wait, so a paused game keeps the outlines up longer.
            yield return new WaitForSeconds(time);

            foreach (RoomFeatureDungeon feature in trappedObjects)
            {
                // Objects destroyed during the wait compare equal to null and are skipped.
                if (feature.gameObject != null)
                {
                    RemoveOutlineFrom(feature.gameObject);
                    RemoveShaderFromChilden(feature.gameObject);
                }
            }
        }

        private void DisplayCard()
        {
            // Card display is only the map refresh.
            UpdateMap();
        }

        private void UncoverMap()
        {
            // Marks every card on every level explored before redrawing, so the whole dungeon
            // appears on the maps.
            for (int levelIndex = 0; levelIndex < dungeon.dungeonLevels.Count; levelIndex++)
            {
                foreach (Card card in dungeon.dungeonLevels[levelIndex].cards)
                {
                    card.Explore();
                }
            }

            UpdateMap();
        }

        public void UpdateMap()
        {
            // Both maps share one generator seeded from the dungeon name and current card
            // coordinates and level, so repeated redraws of the same room use the same random
            // sequence.
            var trapRng = utility.NewRandom("room trap:" + dungeon.name + " " + dungeon.currentCard.x + " " + dungeon.currentCard.y + " " + dungeon.currentCard.dungeonLevel);

            // Redrawing always returns the large map to the player's own level, undoing any paging
            // from the arrow buttons.
            dungeon.currentDungeonMapIndex = dungeon.currentLevelIndex;
            var cards = dungeon.dungeonLevels[dungeon.currentLevelIndex].cards;

            // The large map can show everything when canSeeEntireMap is set; the minimap never
            // does and instead receives the player's light buff flag.
            dungeonMap.Generate(trapRng, dungeon, cards, dungeon.currentCard, dungeon.dungeonMapUsed, true, this.canSeeEntireMap, false);
            minimap.Generate(trapRng, dungeon, cards, dungeon.currentCard, dungeon.dungeonMapUsed, false, false, Game.Instance.player.IsBuffActive(BuffType.Light));
        }

        public void DungeonDownArrowClicked()
        {
            // Down pages one level deeper (+1), up pages one level shallower (-1).
            LoadDungeonMainMap(1);
        }

        public void DungeonUpArrowClicked()
        {
            LoadDungeonMainMap(-1);
        }

        private void LoadDungeonMainMap(int currentLevelIndexOffset)
        {
            var trapRng = utility.NewRandom("room trap:" + dungeon.name + " " + dungeon.currentCard.x + " " + dungeon.currentCard.y + " " + dungeon.currentCard.dungeonLevel);

            // Pages by the offset, draws the level only if its first card has been seen, and
            // otherwise undoes the offset; for example, on level 0 a down click tries level 1 and
            // returns to 0 if level 1's first card is unseen.
            dungeon.currentDungeonMapIndex += currentLevelIndexOffset;
            var cards = dungeon.dungeonLevels[dungeon.currentDungeonMapIndex].cards;
            
            if (cards[0] != null && cards[0].seen == true)
            {
                dungeonMap.Generate(trapRng, dungeon, cards, dungeon.currentCard, dungeon.dungeonMapUsed, true, this.canSeeEntireMap, false);

                return;
            }

            dungeon.currentDungeonMapIndex -= currentLevelIndexOffset;
        }

        private void LeaveDungeon()
        {
            dungeon.Leave();
        }

        private void Action(string action)
        {
            // The map is redrawn only when ProcessAction reports true.
            if (dungeon.ProcessAction(action))
            {
                DisplayCard();
            }
        }
        private void QueueAction(RoomFeature roomFeature, string action1, string action2)
        {
            // The follow-up action and the feature are stored on the dungeon before the first
            // action runs, so its processing can see them.
            dungeon.nextAction = action2;
            dungeon.currentRoomFeature = roomFeature;

            if (dungeon.ProcessAction(action1))
            {
                DisplayCard();
            }

            // The map is redrawn even when the first action fails; on success it is drawn twice.
            DisplayCard();
        }

        private static void SetOutlineOn(GameObject targetGameObject, Color color, bool active)
        {
            // A null target is ignored.
            if (targetGameObject != null)
            {
                // The first call on an object adds an Outline with OutlineAll mode and width 5;
                // later calls only change colour and enabled state, so a disabled outline stays
                // attached for reuse.
                Outline outline = targetGameObject.GetComponent<Outline>();

                if (outline == null)
                {
                    // Create outline object.
                    outline = targetGameObject.AddComponent<Outline>();
                    outline.OutlineMode = Outline.Mode.OutlineAll;
                    outline.OutlineWidth = 5.0f;
                    outline.OutlineColor = color;

                    outline.enabled = active;
                }
                else
                {
                    // Adjust outline object.
                    outline.OutlineColor = color;

                    outline.enabled = active;
                }

            }
        }

        private static void RemoveOutlineFrom(GameObject targetGameObject)
        {
            // Removal just disables the outline; black is only the colour left on the disabled
            // component.
            SetOutlineOn(targetGameObject, Color.black, false);
        }

        private static void AddShaderToChilden(GameObject clickableGameObject, Color color)
        {
            // Walks the child tree and outlines meshes, skipping nested wrappers and inactive
            // children together with everything beneath them.
            if (clickableGameObject == null)
            {
                return;
            }

            foreach (Transform child in clickableGameObject.transform)
            {
                // Nested RoomFeatureWrappers dont get outlined.
                //
                // Happens when an clickable gameObject is inside of another one.
                if (child.GetComponent<RoomFeatureWrapper>() != null)
                {
                    // Skipping before recursion keeps a nested feature's whole subtree out of its
                    // parent's highlight.
                    continue;
                }
                

                // Inactive children are neither outlined nor descended into.
                if (child.gameObject.activeInHierarchy)
                {
                    if (child.GetComponent<Outline>() != null)
                    {
                        // 
                        // The clickable prefab have a interior wall set to receive outlines - based on this 'outline' component.
                        // 
                        // -- Clickable prefabs only outline the interior wall. --

                        SetOutlineOn(child.gameObject, color, true);
                    }

                    // Children tagged Invisible are not outlined for having a mesh, though an
                    // Outline component already on them is still enabled.
                    if (child.GetComponent<MeshRenderer>() != null && child.tag != "Invisible")
                    {
                        // 
                        // If a component of any sort has a mesh renderer, we outline its entire mesh.
                        // 
                        SetOutlineOn(child.gameObject, color, true);
                    }


                    if (child.childCount > 0)
                    {
                        // Recurses so meshes at any depth under the feature are outlined.
                        AddShaderToChilden(child.gameObject, color);
                    }
                }
            }
        }

        private static void RemoveShaderFromChilden(GameObject clickableGameObject)
        {
            // Mirrors AddShaderToChilden with the same skip rules, disabling the outlines it
            // enabled.
            for (int i = 0; i < clickableGameObject.transform.childCount; i++)
            {
                GameObject child = clickableGameObject.transform.GetChild(i).gameObject;

                // Nested RoomFeatureWrappers dont get outlined.
                //
                // Happens when an clickable gameObject is inside of another one.
                if (child.GetComponent<RoomFeatureWrapper>() != null)
                {
                    continue;
                }

                if (child.activeInHierarchy)
                {
                    // 
                    // If a component of any sort has a mesh renderer, we outline its entire mesh.
                    // 

                    if (child.GetComponent<Outline>() != false)
                    {
                        SetOutlineOn(child.gameObject, Color.black, false);
                    }

                    if (child.GetComponent<MeshRenderer>() != null && child.tag != "Invisible")
                    {
                        SetOutlineOn(child, Color.black, false);
                    }

                    if (child.transform.childCount > 0)
                    {
                        RemoveShaderFromChilden(child);
                    }
                }
            }
        }

        //gets the presets and calls the move function
        public void ButtonMoveSouth()
        {

            // Clicks every south door that passes the highlight rule; unlike MoveWithDoorsOnClick
            // it does not check patrols, encounters or the throttle.
            foreach (RoomFeatureDungeon roomFeature in dungeon.currentCard.dungeonRoomModel.roomFeatures)
            {
                switch (roomFeature)
                {
                    case Door when roomFeature.facing == WallFacing.South && this.ShouldHighlight(roomFeature):
                        (roomFeature as Door)?.OnClick(this);
                        break;
                }
            }
        }

        // Southbutton Effects:
        // brightens when hovered
        // slightly dims when player interacts with dials in a room
        public void OnEnterSouthButton()
        {
            // Color is a struct, so it is copied, changed and written back; hover gives full
            // opacity.
            Color tmp = southButtonImage.color;
            tmp.a = 1f;
            southButtonImage.color = tmp;
        }
        public void OnExitSouthButton()
        {
            // Leaving the button drops it to half opacity.
            Color tmp = southButtonImage.color;
            tmp.a = 0.5f;
            southButtonImage.color = tmp;
        }
        private void DisplaySouthButton()
        {
            // The button and the south door light appear exactly when the card allows moving
            // south.
            if (dungeon.currentCard.GetAllowedDirections().Contains(WallFacing.South))
            {
                southButton.SetActive(true);
                southDoorLight.SetActive(true);
            }
            else
            {
                southButton.SetActive(false);
                southDoorLight.SetActive(false);
            }
        }

        public void OnEnterRoomPanCamera(WallFacing movingDirection)
        {
            // The camera ends where it already is; only the start is moved, and then the camera
            // tweens back.
            Vector3 endPos = dungeonCamera.transform.position;
            Vector3 startPos = dungeonCamera.transform.position;

            Door doorToCheck = null;
            WallFacing facingToCheck;
            // Looks for the door on the wall opposite the travel direction, the one just walked
            // through; the switch maps each direction to itself, with any other value treated as
            // West.
            WallFacing opposite = dungeon.GetOppositeDirection(movingDirection);
            switch (opposite)
            {
                case WallFacing.North:
                    facingToCheck = WallFacing.North;

                    break;
                case WallFacing.East:
                    facingToCheck = WallFacing.East;

                    break;
                case WallFacing.South:
                    facingToCheck = WallFacing.South;

                    break;
                default:
                    facingToCheck = WallFacing.West;

                    break;
            }

            foreach (RoomFeatureDungeon rs in dungeon.currentCard.dungeonRoomModel.roomFeatures)
            {
                switch (rs)
                {
                    // If several doors share that wall, the last one in the list is used.
                    case RoomFeatureDungeon when rs is Door && rs.facing == facingToCheck:
                        doorToCheck = rs as Door;
                        break;
                }
            }

            // With no door on that wall, there is no pan and no fade.
            if (doorToCheck != null)
            {
                if (facingToCheck != WallFacing.South)
                {
                    // For example, camera at x 0 and door at x 10 gives a start of x 2, 20% of the
                    // way toward the door, before tweening back to 0.
                    float moveTowardsPercentage = 0.2f;
                    startPos.x = dungeonCamera.transform.position.x + moveTowardsPercentage * (doorToCheck.worldTransform.position.x - dungeonCamera.transform.position.x);
                    startPos.z = dungeonCamera.transform.position.z + moveTowardsPercentage * (doorToCheck.worldTransform.position.z - dungeonCamera.transform.position.z);
                }
                else
                {
                    // A south door starts the camera 0.5 forward along z instead.
                    startPos.z += 0.5f;
                }

                dungeonCamera.transform.position = startPos;
                dungeonCamera.transform.DOMove(endPos, 1f);
                // Snaps to black, then fades to clear over the same second as the camera tween.
                fadeBlackImage.color = Color.black;
                fadeBlackImage.DOColor(Color.clear, 1f);
            }
        }

        public IEnumerator UpdateUnderWaterEffectGoingUp()
        {
            // Each frame, while the water plane is at or below 2.2, switches the camera effect to
            // underwater at heights of 2 or more and to normal below; it ends once the plane rises
            // past 2.2.
            while (water.transform.position.y <= 2.2f)
            {
                if (water.transform.position.y >= 2f)
                {
                    cameraScript.UnderWater();
                }
                else
                {
                    cameraScript.Normal();
                }
                // Started and stopped by name, because StopCoroutine with a string only stops
                // coroutines started with that same string.
                yield return new WaitForEndOfFrame();
            }
        }

        public void GoDownADungeonLevel()
        {
            if (moveThrottle.IsCurrentlyThrottled()) return;
            int dungeonLevelIndex;
            // Stores the index of the current card in this level's card list so GoUpADungeonLevel
            // can return to it; for example, leaving from card 7 of level 0 stores 7, and coming
            // back up restores card 7.
            for (dungeonLevelIndex = 0; dungeonLevelIndex < dungeon.dungeonLevels[dungeon.currentLevelIndex].cards.Count; dungeonLevelIndex++)
            {
                if (dungeon.dungeonLevels[dungeon.currentLevelIndex].cards[dungeonLevelIndex] == dungeon.currentCard)
                {
                    dungeon.dungeonLevels[dungeon.currentLevelIndex].level = dungeonLevelIndex;
                }
            }
            StopOldRoomLogic();
            // The next level is always entered at its first card.
            dungeon.currentLevelIndex++;
            dungeon.SetCurrentCard(dungeon.dungeonLevels[dungeon.currentLevelIndex].cards[0]);
            // Adjacent cards are updated before the room is built so its doors and sounds match
            // the new neighbours.
            dungeon.UpdateAdjacentCards();
            GenerateAndEnterCurrentRoom();

            // Fades out the black left by the camera transition.
            fadeBlackImage.DOColor(Color.clear, 1f);
            CheckAllowedMovementDirections();


            string suffix;
            // Builds the ordinal shown to the player: 1st, 2nd, 3rd, and th for 4 and above.
            switch (dungeon.currentLevelIndex + 1)
            {
                case 1:
                    {
                        suffix = "st";
                    }
                    break;
                case 2:
                    {
                        suffix = "nd";

                    }
                    break;
                case 3:
                    {
                        suffix = "rd";
                    }
                    break;
                default:
                    {
                        suffix = "th";
                    }
                    break;
            }

            LoggerEx.Log($"You are now on the {dungeon.currentLevelIndex + 1}{suffix} dungeon level");
            
            DLogger.Log($"Player went down a dungeon level to level {dungeon.currentLevelIndex + 1}.", ProcessTag.View);

            // Cooldown restarts only after the level change completes.
            moveThrottle.Reset();
        }

        public void GoUpADungeonLevel()
        {
            if (moveThrottle.IsCurrentlyThrottled()) return;
            StopOldRoomLogic();
            // Going up from the first level drops the index below 0; it is clamped back and the
            // dungeon is left, without resetting the throttle.
            dungeon.currentLevelIndex--;

            if (dungeon.currentLevelIndex < 0)
            {
                dungeon.currentLevelIndex = 0;
                dungeon.Leave();

                return;
            }

            // Returns to the card index stored when this level was last left going down.
            dungeon.SetCurrentCard(dungeon.dungeonLevels[dungeon.currentLevelIndex].cards[dungeon.dungeonLevels[dungeon.currentLevelIndex].level]);
            dungeon.UpdateAdjacentCards();
            GenerateAndEnterCurrentRoom();

            fadeBlackImage.DOColor(Color.clear, 1f);

            CheckAllowedMovementDirections();

            string suffix;
            switch (dungeon.currentLevelIndex + 1)
            {
                case 1:
                    {
                        suffix = "st";
                    }
                    break;
                case 2:
                    {
                        suffix = "nd";

                    }
                    break;
                case 3:
                    {
                        suffix = "rd";

                    }
                    break;
                default:
                    {
                        suffix = "th";
                    }
                    break;
            }

            LoggerEx.Log($"You are now on the {dungeon.currentLevelIndex + 1}{suffix} dungeon level");
            DLogger.Log($"Player went up a dungeon level to level {dungeon.currentLevelIndex + 1}.", ProcessTag.View);

            moveThrottle.Reset();
        }

        public void GenerateAndEnterCurrentRoom()
        {
            // Map first, then LoadRoom builds the room's objects so the visibility raycasts below
            // have colliders to hit.
            DisplayCard();
            dg.LoadRoom(this.dungeon.currentCard.dungeonRoomModel);

            // Seeding generation of the level with card and level.
            var rng = utility.NewRandom("enter" + this.dungeon.name + "card" + this.dungeon.currentCard.x + "c" + this.dungeon.currentCard.dungeonLevel + ".." + this.dungeon.currentCard.y);

            // Regenerates only when a required door or lever cannot be seen from the camera.
            if (AllDoorsAreVisible(dungeon.currentCard) == false || LeversAreVisible(dungeon.currentCard) == false)
            {
                DLogger.Log("WARNING: Not all doors or levers were visible. Regenerating.", ProcessTag.View);
                RegenerateTheRoomUntilTheyAre(dungeon.currentCard);
            }

            // Does the room have treasures that need to be hidden.
            HideTreasures(rng, dungeon.currentCard);
            // Runs after hiding so chests that just received items survive; on revisits it also
            // removes chests the player emptied.
            RemoveEmptyTreasureChests();
            dungeon.AfterRoomProcGenChanges();

            DisplaySouthButton();
            UpdateWater();

            dungeon.CheckLightAndShowNotice();

            // Ambient sound, then trap detection, run after the room is built, since trap outlines
            // need the features' scene objects.
            SetRoomSound();
            OnTrapsRevealed();

            // Logging failures are caught so a bad log string cannot stop room entry.
            try
            {
                var visitedInfo = this.dungeon.currentCard.alreadyEntered ? "explored" : "new";
                var currentCardInfo = dungeon.currentCard.ToString();
                var modelOfCard = dungeon.currentCard.dungeonRoomModel;
                var dimensionsInfo = $"{modelOfCard.width}x{modelOfCard.length}x{modelOfCard.height}";
                var hasLightInfo = Game.Instance.player.IsBuffActive(BuffType.Light) ? "Yes" : "No";

                DLogger.Log("Entering " + visitedInfo + " room " + currentCardInfo + ". Has active light buff: " + hasLightInfo + ". Dimensions (WxLxH): " + dimensionsInfo, ProcessTag.View);
            }
            catch (Exception e)
            {
                DLogger.Error(454, $"Logging failed when generating room. {e}");
            }

            // Counted last, so HideRareTreasures sees the explored count before this room; with 10
            // rooms, the tenth new room sees 9, meets totalRooms minus 1 and places all remaining
            // treasures.
            if (dungeon.currentCard.alreadyEntered == false)
            {
                dungeon.exploredRooms++;
                if (dungeon.currentCard.onCriticalPath)
                {
                    dungeon.exploredRoomsOnCriticalPath++;
                }
                dungeon.currentCard.alreadyEntered = true;
            }
        }

        private void RemoveEmptyTreasureChests()
        {
            // Remove the room features that have the chest tag and no items.
            var emptyChests = dungeon.currentCard.dungeonRoomModel.roomFeatures.Where(x => x.tags.Contains("chest") && x.items.Count == 0).ToList();
            foreach (RoomFeatureDungeon chest in emptyChests)
            {
                dungeon.currentCard.dungeonRoomModel.roomFeatures.Remove(chest);
                dungeon.currentCard.dungeonRoomModel.searchables.Remove(chest);
                // Removed from both the feature and searchable lists and its scene object
                // destroyed.
                Destroy(chest.gameObject);
            }
        }

        private bool AllDoorsAreVisible(Card room)
        {
            // tolist because linqs lazy eval breaks here.
            var doors = room.dungeonRoomModel.roomFeatures.Where(rf => rf is Door && (rf is SouthDoor) == false).ToList();

            // If there's less doors than there are allowed directions
            // then the card doesn't have all the doors it's supposed to.
            if (doors.Count < room.connectedRooms.Where(kvp => kvp.Key != WallFacing.South).Count())
            {
                return false;
            }

            // Every counted door must then pass CanSee; a room with no non-south connections and
            // no doors passes.
            List<RoomFeatureDungeon> visibleDoors = GetVisibleRoomFeatures(doors, room);

            // If the visible doors are all the doors then good.
            foreach (RoomFeatureDungeon door in doors)
            {
                if (visibleDoors.Contains(door) == false)
                {
                    return false;
                }
            }

            return true;
        }

        private bool LeversAreVisible(Card room)
        {
            // tolist because linqs lazy eval breaks here.
            var levers = room.dungeonRoomModel.roomFeatures.Where(rf => rf is Lever).ToList();

            // No levers, no problems.
            if (levers.Count == 0)
            {
                return true;
            }

            List<RoomFeatureDungeon> visibleLevers = GetVisibleRoomFeatures(levers, room);

            // If the visible levers doesn't equal all the levers then something is wrong.
            if (levers.Count != visibleLevers.Count)
            {
                return false;
            }

            return true;
        }

        private List<RoomFeatureDungeon> GetVisibleRoomFeatures(IEnumerable<RoomFeatureDungeon> features, Card room)
        {
            // Keeps the input order and keeps features that pass CanSee; features without a scene
            // object are logged and left out.
            var visibleFeatures = new List<RoomFeatureDungeon>();

            foreach (RoomFeatureDungeon feature in features)
            {
                if (CanSee(feature, room))
                {
                    visibleFeatures.Add(feature);
                }
            }

            return visibleFeatures;
        }

        private void RegenerateTheRoomUntilTheyAre(Card room, bool mustHaveVisibleSearchables = false)
        {
            // Stores width, height and length in that order, so the log below prints x, z, y to
            // read as WxLxH.
            DV3 originalSize = new DV3(room.dungeonRoomModel.width, room.dungeonRoomModel.height, room.dungeonRoomModel.length);

            int regenerationAttempt = 0;
            // Tried in order, 18 entries: six scales from 1.15 to 1.5 with seed modifier 0, then
            // modifier 1 at scale 1.0 and the same six scales, then modifiers 2 to 6 at scales
            // 1.6, 1.75, 1.85, 1.9 and 2.0; the ++ expressions run in list order, so the modifier
            // climbs.
            List<(int, float)> sizeIterations = new List<(int, float)>
            {
                (regenerationAttempt,       1.15f ),
                (regenerationAttempt,       1.2f  ),
                (regenerationAttempt,       1.25f ),
                (regenerationAttempt,       1.3f  ),
                (regenerationAttempt,       1.4f  ),
                (regenerationAttempt,       1.5f  ),

                (++regenerationAttempt,     1.0f  ),

                // Altering room specifications.
                (regenerationAttempt,       1.15f ),
                (regenerationAttempt,       1.2f  ),
                (regenerationAttempt,       1.25f ),
                (regenerationAttempt,       1.3f  ),
                (regenerationAttempt,       1.4f  ),
                (regenerationAttempt,       1.5f  ),
                (++regenerationAttempt,     1.6f  ),
                (++regenerationAttempt,     1.75f ),
                (++regenerationAttempt,     1.85f ),
                (++regenerationAttempt,     1.9f ),
                (++regenerationAttempt,     2.0f ),
            };

            // Counts attempts for the success log.
            int i = 0;
            foreach (var sizeInfo in sizeIterations)
            {
                // Restore size before each calculating regeneration run.
                // Otherwise we'll end up trying to regenerate the same room with the same multipliers getting + even more of them.

                room.dungeonRoomModel.width = originalSize.x;
                room.dungeonRoomModel.height = originalSize.y;
                room.dungeonRoomModel.length = originalSize.z;

                // Copied into locals captured by the regeneration lambda.
                int seedModifier = sizeInfo.Item1;
                float roomSizeMultiplier = sizeInfo.Item2;
                // RegenerateRoom carries lever and key links over to the new model, and LoadRoom
                // must then build the new geometry before visibility can be raycast.
                RegenerateRoom(room, () => dg.Regenerate(room, seedModifier, roomSizeMultiplier, roomSizeMultiplier, roomSizeMultiplier, mustHaveVisibleSearchables));

                dg.LoadRoom(room.dungeonRoomModel);
                i++;

                bool allDoorsAreVisible = AllDoorsAreVisible(room);
                bool leversAreVisible = LeversAreVisible(room);
                // Searchables matter only when requested, and then at least one must be visible.
                bool searchablesAreVisible = (mustHaveVisibleSearchables == false) || this.GetVisibleRoomFeatures(room.dungeonRoomModel.searchables, room).Count > 0;

                // The first attempt that meets every requirement is kept; otherwise the model from
                // the last attempt stays in place.
                if (allDoorsAreVisible && leversAreVisible && searchablesAreVisible)
                {
                    List<string> requiredElements = new List<string> { "doors", "levers" };
                    if (mustHaveVisibleSearchables) { requiredElements.Add("searchables"); }

                    DLogger.Log($"Regenerated {room.dungeonRoomModel.RoomType.name} of original size (WxLxH) "
                        + $"{originalSize.x}x{originalSize.z}x{originalSize.y} "
                        + $"until required features {requiredElements.ListToStringAnd()} were visible "
                        + $"using seed modifier {seedModifier} and room dimensions multipliers ({roomSizeMultiplier}, {roomSizeMultiplier}, {roomSizeMultiplier}) after {i} {utility.Pluralize("attempt", i)}.", ProcessTag.View);
                    
                    return;
                }
            }

            // Sealed door fail case
            // If the room can't be regenerated so that the sealed door can be seen from the lever, just make it open.
            if (room.holdsLever && room.HasLever())
            {
                // When levers could not be made visible, each clickable lever force-unlocks its
                // sealed door so the room cannot block progress.
                var frustrationLevers = room.dungeonRoomModel.roomFeatures.Where(roomFeature => roomFeature is Lever).OfType<Lever>().ToList().Where(lever => lever.IsClickable()).ToList();
                foreach (var lever in frustrationLevers)
                {
                    DLogger.Log($"Failed to generate a room where levers are visible. Force unlocking the sealed door {lever.connectedDoor} connected to lever {lever}", ProcessTag.View);
                    lever.ForceUnlockDoor(this);
                }
            }

            // Can't generate a room we want, so we'll *at least* make sure it's not too big and isn't a special room.
            var specialRooms = new List<RoomTypeDungeon> {
                RoomTypeDungeon.Entrance,
                RoomTypeDungeon.Exit,
                RoomTypeDungeon.StairwayUp,
                RoomTypeDungeon.StairwayDown
            };
            
            // Force a change to get this off the special rooms so the main logic will adjust sizes for us to a small one.
            if (specialRooms.Contains(room.roomType) == false)
            {
                room.dungeonRoomModel.roomType = RoomTypeDungeon.Hallway;
                room.roomType = RoomTypeDungeon.Hallway;
                RegenerateRoom(room, () => dg.Regenerate(room, 0, 1f, 1f, 1f, mustHaveVisibleSearchables));
                dg.LoadRoom(room.dungeonRoomModel);
                i++;
                
                if (AllDoorsAreVisible(room))
                {
                    DLogger.Log($"Regenerated {room.dungeonRoomModel.RoomType.name} into a hallway after {i} attempts because there weren't enough doors", ProcessTag.View);
                
                    return;
                }
            }

            // Reached when every attempt failed; the room keeps its last generated model.
            DLogger.Log("Failed to regenerate room. Not all doors visible.", ProcessTag.View);
        }

        /// <summary>
        /// Calls the passed regenerator until the room is built as we expect it to be for this scene.
        /// 
        /// Any changes to the room's dungeon model are destroyed in anticipation of this step, so use
        /// this method to regenerate them where necessary.
        /// </summary>
        private void RegenerateRoom(Card room, Func<DungeonRoomModel> regenerator)
        {
            // Remembers the first lever's connected door and prefab, because the regenerated model
            // holds new lever objects without those links.
            DoorSharedData previousLeverDoor = null;
            string previousLeverPrefab = null;

            if (room.holdsLever && room.HasLever())
            {
                Lever oldLever = room.dungeonRoomModel.roomFeatures.Find(rf => rf is Lever) as Lever;
                
                previousLeverDoor = oldLever.connectedDoor;
                previousLeverPrefab = oldLever.prefab;
            }

            // New dungen model, which needs reassigned to stuff.
            room.dungeonRoomModel = regenerator();

            // Reassign the values to the new lever, since previously we registered the world lever we want to reassign the connected stuff.
            if (previousLeverDoor != null)
            {
                // Only the first lever of the new model receives the saved link.
                Lever newLever = room.dungeonRoomModel.roomFeatures.Find(rf => rf is Lever) as Lever;
                if (newLever != null)
                {
                    newLever.connectedDoor = previousLeverDoor;
                    newLever.prefab = previousLeverPrefab;
                }
            }

            // Collects the shared data of every locked door in the new model.
            var lockedDoors = room.dungeonRoomModel.roomFeatures
                .OfType<Door>()
                .Select(x => x.doorSharedData)
                .Where(x => x.GetDoorState() == DoorStates.Locked)
                .ToList();


            //
            // Locked doors prep-work.
            //
            foreach (DoorSharedData door in lockedDoors)
            {
                // A locked door without a key room is logged as critical and skipped.
                if (door.keyRoom == null)
                {
                    DLogger.Error(907, $"Locked door {door.color} (doorID = {door.id}) does not have a corresponding room which contains its key. There's a problem with the dungeon data.", ErrorSeverity.Critical, ProcessTag.View);
                
                    continue;
                }

                // Takes the first DungeonKey among the key room's treasures and points it at this
                // door's id.
                var neededKeysOnOurRoom = door.keyRoom.treasures.Select(x => x.item).OfType<DungeonKey>();
                var doorKey = neededKeysOnOurRoom.FirstOrDefault();
                
                if (doorKey == null)
                {
                    // When no key is found, the error is logged and the door is left as it is.
                    DLogger.Error(908, $"Room {room} regenerated with no corresponding key for locked door {door.color} (doorID = {door.id})", ErrorSeverity.Critical, ProcessTag.View);
                    continue;
                }

                doorKey.doorID = door.id;
            }
        }

        private void HideTreasures(System.Random random, Card room)
        {
            // Treasures are hidden when the player first discovers a room
            if (room.alreadyEntered) { return; }

            // Place the quest item first
            var allQuestItemObjectsFromDunGen = room.dungeonRoomModel.roomFeatures.Where(x => x.tags.Contains("quest-item"));
            var questItemSearchablesFromDunGen = GetVisibleRoomFeatures(allQuestItemObjectsFromDunGen, room);
            HideRareTreasures(random, questItemSearchablesFromDunGen, room);

            // Room-specific treasures and then regular loot go into visible searchables only.
            var searchables = GetVisibleRoomFeatures(room.dungeonRoomModel.searchables, room);

            HideRoomSpecificTreasures(random, searchables, room);
            HideRegularLoot(random, searchables, room);

            // One visible feature tagged clickable that is not itself clickable may receive a
            // special description.
            var interestingList = GetVisibleRoomFeatures(room.dungeonRoomModel.roomFeatures.Where(x => x.tags.Contains("clickable") && x.IsClickable() == false), room);

            SpecialItemDescription(random, utility.ChooseOne(random, interestingList));
        }

        private void HideRareTreasures(System.Random random, List<RoomFeatureDungeon> searchables, Card room)
        {
            // Place the rare items!
            if (dungeon.treasures.Count > 0)
            {
                // Have a chance to place a treasure
                if (utility.d100(random) <= dungeon.rareItemLootChance)
                {
                    // Choose a spot, place a treaure
                    RoomFeatureDungeon roomSpot = utility.ChooseOne(random, searchables);
                    // With no visible spot, the treasure stays in the list for a later room.
                    if (roomSpot != null)
                    {
                        var treasure = utility.Take(random, dungeon.treasures);
                        roomSpot.items.Add(treasure);
                        // Every placement is recorded so ListTreasureLocations can report it.
                        dungeon.itemPlacement.Add(new(treasure, room, roomSpot));
                    }
                }

                // If we're running out of remaining space, place them all
                if (dungeon.exploredRooms >= dungeon.totalRooms - 1)
                {
                    PlaceRemainingTreasures(random, searchables, room);
                }

                // Increase the chance of getting a treasure
                dungeon.rareItemLootChance += (int)(100.0f * (1.0f / dungeon.totalRooms));
            }
        }

        private void PlaceRemainingTreasures(System.Random random, List<RoomFeatureDungeon> searchables, Card room)
        {
            // With visible searchables, each remaining treasure goes to a randomly chosen spot,
            // and spots may be shared.
            if (searchables.Count > 0)
            {
                foreach (Reward treasure in dungeon.treasures)
                {
                    var roomSpot = utility.ChooseOne(random, searchables);
                    roomSpot.items.Add(treasure);
                    dungeon.itemPlacement.Add(new(treasure, room, roomSpot));
                }
            }
            else
            {
                // With no visible searchable, the room is regenerated until one is visible.
                RegenerateRoomWithTreasure(random, room, dungeon.treasures);
            }
        }

        private void HideRoomSpecificTreasures(System.Random random, List<RoomFeatureDungeon> searchables, Card room)
        {
            if (searchables.Count > 0)
            {
                // Each room treasure goes to a random visible searchable, and spots may be shared.
                foreach (Reward treasure in room.treasures)
                {
                    RoomFeatureDungeon roomSpot = utility.ChooseOne(random, searchables);
                    roomSpot.items.Add(treasure);
                    dungeon.itemPlacement.Add(new(treasure, room, roomSpot));

                    // The chosen spot's trapped flag is re-rolled against its trap chance, so the
                    // last roll for a shared spot decides.
                    if (utility.d100(random) <= roomSpot.trapChance)
                    {
                        roomSpot.Trapped = true;
                    }
                    else
                    {
                        roomSpot.Trapped = false;
                    }
                }
            }
            else if (room.treasures.Count > 0)
            {
                // With treasures but no visible searchable, regeneration is needed to place them.
                RegenerateRoomWithTreasure(random, room, room.treasures);
            }
        }

        private float CalculateRegularLootChanceCompensationMultiplier()
        {
            float chanceCompensationMultiplier = 1.0f;

            // Boosts the chance only while found gold is below the dungeon's minimum and at least
            // half the rooms are explored; for example, 6 of 10 explored gives 1.6, turning a 40
            // loot chance into 64.
            if (dungeon.currentFoundRegularLootValueInGold < dungeon.minimumRegularLootValueInGold)
            {
                float explorationPercentageOnJourneyToBoss = (float)dungeon.exploredRooms / (float)dungeon.totalRooms;

                if (explorationPercentageOnJourneyToBoss >= 0.5f)
                {
                    chanceCompensationMultiplier += explorationPercentageOnJourneyToBoss;
                }
            }

            return chanceCompensationMultiplier;
        }
        
        private void HideRegularLoot(System.Random rng, List<RoomFeatureDungeon> searchablesAlreadyHiddenInModel, Card room)
        {
            // Each guard logs and returns, so a missing room, model or lair skips loot for this
            // room.
            if (room == null)
            {
                DLogger.Error(71, "No room given when trying to hide loot.", ProcessTag.View);
                return;
            }

            if (room.dungeonRoomModel == null)
            {
                DLogger.Error(72, "No dungeon room model available for this room.", ProcessTag.View);
                return;
            }

            if (dungeon.lair == null)
            {
                DLogger.Error(73, $"No {nameof(dungeon.lair)} has been provided for this dungeon.", ProcessTag.View);
                return;
            }
            
            // No visible searchables means no loot here.
            if (searchablesAlreadyHiddenInModel.Count == 0)
            {
                return;    
            }
    
            float chanceCompensationMultiplier = CalculateRegularLootChanceCompensationMultiplier();

            // The compensated chance is rounded to a whole percentage before the d100 comparison.
            var effectiveLootChance = Mathf.RoundToInt(room.dungeonRoomModel.RoomType.chanceOfLootables * chanceCompensationMultiplier);
            var lootableHiddenRngRoll = utility.d100(rng);
            bool placeLootableHere = lootableHiddenRngRoll <= effectiveLootChance;
            
            DLogger.Log($"Should we hide loot in room {room}? Room loot chance {room.dungeonRoomModel.RoomType.chanceOfLootables} * compensation {chanceCompensationMultiplier} = {effectiveLootChance}, against d100 roll {lootableHiddenRngRoll}...{(placeLootableHere ? "YES" : "NO")}!");
    
            if (placeLootableHere == false)
            {
                return;
            }
            
            // Number of spots to fill, drawn between the room type's minimum and maximum.
            var numberOfLootablesToBeHidden = utility.RandomRangeWeighted(rng, room.dungeonRoomModel.RoomType.lootablesCountMin, room.dungeonRoomModel.RoomType.lootablesCountMax);
            
            if (numberOfLootablesToBeHidden <= 0)
            {
                return;
            }
            
            DLogger.Log($"Choosing {numberOfLootablesToBeHidden} searchable room features out of {searchablesAlreadyHiddenInModel.Count} to hide loot in for room {room}", ProcessTag.View);
    
            List<RoomFeatureDungeon> searchablesToHideLootableRewardsIn = new();
            // When as many or more lootables are wanted than spots exist, every spot is used.
            if (numberOfLootablesToBeHidden >= searchablesAlreadyHiddenInModel.Count)
            {
                // We can satisfy the request using all matching room features exclusively - assign all.
                searchablesToHideLootableRewardsIn = searchablesToHideLootableRewardsIn.Concat(searchablesAlreadyHiddenInModel).ToList();
            }
            else
            { 
                // Not enough room features is available to satisfy the loot hiding request.
                // We'd like to pick which we will use with some fairness.
                var searchablesOrderedByLootChanceDescending = new List<RoomFeatureDungeon>(searchablesAlreadyHiddenInModel);
                // Highest loot chance first, so likelier spots get the earliest rolls in each
                // pass.
                searchablesOrderedByLootChanceDescending.Sort((a, b) => b.lootChance - a.lootChance);

                // Do not continue in this loop once we've found the appropriate number available items.
                var numberOfSearchablesStilllToFindCatchesFor = numberOfLootablesToBeHidden;

                // High initial rareness bonus with later drops to common chance.
                int dropOffBonus = 0;
                // Each pass raises the bonus by 25; for example, a spot with loot chance 10 rolls
                // against 10, 35, 60, 85 and then 110, so the loop ends once the bonus outgrows
                // any d100 roll, since fewer spots are needed than exist.
                while (numberOfSearchablesStilllToFindCatchesFor > 0)
                {
                    // Consider each item in the room, more and more chance with each full loop.
                    // Loop can take more than one pass when we need more than the first loop has found.
                    // Be sure to not consider those items we already have.
                    
                    foreach (RoomFeatureDungeon searchable in searchablesOrderedByLootChanceDescending.Except(searchablesToHideLootableRewardsIn))
                    {
                        if (utility.d100(rng) <= searchable.lootChance + dropOffBonus)
                        {
                            searchablesToHideLootableRewardsIn.Add(searchable);
                            numberOfSearchablesStilllToFindCatchesFor--;

                            if (numberOfSearchablesStilllToFindCatchesFor <= 0)
                            {
                                break;
                            }
                        }
                    }

                    dropOffBonus += 25;
                }
                
                DLogger.Log($"Following room features have been chosen as searchables for room {room}: {string.Join(",", searchablesToHideLootableRewardsIn)}", ProcessTag.View);
            }

            foreach (RoomFeatureDungeon loc in searchablesToHideLootableRewardsIn)
            {
                // Place the loot in the room
                var generatedLootableRewards = dungeon.lair.GetLoot(rng, room.dungeonRoomModel.RoomType);
                // A null or empty result is logged and that spot is skipped, adding nothing to the
                // gold tally.
                if (generatedLootableRewards == null)
                {
                    DLogger.Error(455, "loot was null. Expected at least 1 loot item to be generated.", ProcessTag.View);

                    continue;
                }
                if (generatedLootableRewards.Count == 0)
                {
                    DLogger.Error(456, "loot had 0 items. Expected at least 1 loot item to be generated.", ProcessTag.View);

                    continue;
                }
                
                loc.items.AddRange(generatedLootableRewards);

                // Tally of hidden loot value, read by the compensation multiplier and by the exit
                // check below.
                dungeon.currentFoundRegularLootValueInGold += generatedLootableRewards.Sum(x => x.GetRewardAsItem().GetGoldValue());

                // Trap flag rolled per loot spot against its own trap chance.
                bool isTrapped = utility.d100(rng) <= loc.trapChance;
                loc.Trapped = isTrapped;
            }

            DLogger.Log($"Gold value of total loot hidden in dungeon {dungeon} so far is {dungeon.currentFoundRegularLootValueInGold}. The minimum reward amount is {dungeon.minimumRegularLootValueInGold}.");

            // The fraction of non-critical-path rooms explored scales the minimum; for example,
            // minimum 100 with 3 of 6 such rooms explored gives 150, and an exit room with 120
            // found receives a reward of 30, but at least 20, and the tally is set to 150.
            float explorationPercentageByRoomNotJourney = (float)(dungeon.exploredRooms - dungeon.exploredRoomsOnCriticalPath) / (float)(dungeon.totalRooms - dungeon.totalRoomsOnCriticalPath);
            int minimumRewardAmountOnCurrentFloor = Mathf.RoundToInt(dungeon.minimumRegularLootValueInGold * (1 + explorationPercentageByRoomNotJourney));
            // Runs only when this room's loot roll passed and at least one lootable was chosen,
            // since the compensation is put into one of those spots.
            if (room.cardType == CardType.Exit && dungeon.currentFoundRegularLootValueInGold < minimumRewardAmountOnCurrentFloor)
            {
                int deficit = minimumRewardAmountOnCurrentFloor - dungeon.currentFoundRegularLootValueInGold;

                var exitLoc = searchablesToHideLootableRewardsIn.ChooseOne(rng);
                Reward reward = new Reward(Math.Max(minimumRewardAmountOnCurrentFloor - dungeon.currentFoundRegularLootValueInGold, 20), 1);

                exitLoc.items.Add(reward);
                dungeon.currentFoundRegularLootValueInGold = minimumRewardAmountOnCurrentFloor;

                DLogger.Log($"Compensated the poor reward outcome of dungeon {dungeon} with {deficit} gold");
            }
        }

        private void RegenerateRoomWithTreasure(System.Random random, Card room, List<Reward> items)
        {
            DLogger.Log($"Need to regenerate {room.dungeonRoomModel.RoomType.name} to place remaining {items.Count} dungeon treasures. " +
                $"\nTreasures: {items.ToStringList(", ")}", ProcessTag.View);
            
            // Requires a visible searchable as well as doors and levers.
            RegenerateTheRoomUntilTheyAre(room, mustHaveVisibleSearchables: true);

            var searchablesInNewRoomModel = GetVisibleRoomFeatures(room.dungeonRoomModel.searchables, room);

            if (searchablesInNewRoomModel.Count > 0)
            {
                // With at least as many spots as items, Take draws spots from the list for each
                // item.
                if (searchablesInNewRoomModel.Count >= items.Count)
                {
                    // We have at least enough treasure for the items all together.
                    foreach (Reward treasure in items)
                    {
                        RoomFeatureDungeon spot = searchablesInNewRoomModel.Take();
                        PlaceTreasureInRF(room, treasure, spot);
                    }
                }
                else
                {
                    // There weren't enough searchables for us to spread the items out, so some share a spot.
                    foreach (Reward treasure in items)
                    {
                        // With fewer spots than items, spots are chosen at random and may hold
                        // several items.
                        var spot = searchablesInNewRoomModel.ChooseOne(random);
                        PlaceTreasureInRF(room, treasure, spot);
                    }
                }
            }
            else
            {
                // With nothing to search, items go to the current card's ground inventory and are
                // recorded with no feature, which ListTreasureLocations reports as on the ground.
                DLogger.Log($"No place to hide treasure. Placing all {items.Count} treasures in the ground inventory.", ProcessTag.View);
                foreach (Reward treasure in items)
                {
                    dungeon.currentCard.inventory.Add(treasure.item);
                    dungeon.itemPlacement.Add(new(treasure, room, null));
                }

                Game.Instance.Notice("Some items are scattered on the ground.");
                InventorySystemWindow.ShowAllInventories();
            }
        }

        private void PlaceTreasureInRF(Card room, Reward treasure, RoomFeatureDungeon spot)
        {
            // Adds the item to the spot and records the placement for later listing.
            DLogger.Log($"Placed treasure ({treasure}) in {spot.GetName()}", ProcessTag.View);
            spot.items.Add(treasure);
            dungeon.itemPlacement.Add(new(treasure, room, spot));
        }

        // Check where the player can spot and disarm traps
        public void SpringTrap(RoomFeatureDungeon roomFeature)
        {
            // Same seed string as OnTrapsRevealed, so a trap created lazily here matches one
            // created there from a fresh generator.
            var rng = utility.NewRandom("room trap:" + dungeon.name + " " + dungeon.currentCard.x + " " + dungeon.currentCard.y + " " + dungeon.currentCard.dungeonLevel);

            if (roomFeature.Trap == null)
            {
                roomFeature.Trap = Trap.Create(rng);
            }

            // A detected trap becomes a disarm encounter. An untriggered mechanical trap with a
            // ten-foot pole in the inventory becomes a disarm encounter marked as only detected.
            // Any other untriggered trap goes off. A disarmed trap clears the trapped flags and
            // clicks the feature again to give its contents.
            switch (roomFeature.Trap.state)
            {
                // If we detected a trap, start disarm encounter - Basically, its not a trap anymore, its just an obstacle
                case TrapState.Detected:

                    // A detected trap becomes a disarm encounter with the full set of options.
                    Game.Instance.RunEncounter(new EncounterTrapDisarm(this, roomFeature, isTenFootPoleOnly: false));
                    break;

                // If we haven't run into the trap yet, start encounter depending on if the player has a ten foot pole
                case TrapState.Undetected:

                    // An undetected mechanical trap with a pole in the player's inventory becomes
                    // a pole-only disarm encounter; otherwise it goes off.
                    if (IsStoppableWithTenFootPole(roomFeature))
                    {
                        Game.Instance.RunEncounter(new EncounterTrapDisarm(this, roomFeature, isTenFootPoleOnly: true));
                    }
                    else
                    {
                        Game.Instance.RunEncounter(new EncounterTrap(this, roomFeature));
                    }

                    break;

                // Update Room Feature reward text accordingly
                case TrapState.Disarmed:
                    if (roomFeature is Door trappedDoor)
                    {
                        // A door's trap flag lives on its shared door data as well, so both are
                        // cleared.
                        trappedDoor.doorSharedData.isTrapped = false;
                    }
                    roomFeature.Trapped = false;
                    // Clicking again after clearing the flags gives the feature's contents.
                    roomFeature.OnClick(this);

                    break;
            }
        }

        /// <summary>
        /// The pole only helps against mechanical traps, and only when it is in the player's own
        /// inventory.
        /// </summary>
        private bool IsStoppableWithTenFootPole(RoomFeatureDungeon roomFeature)
        {
            // Both conditions are required: a TenFootPole in the player's own inventory and a
            // mechanical trap.
            if (!Game.Instance.player.inventory.HasItemOfType(typeof(TenFootPole)))
            {
                return false;
            }

            if (roomFeature.Trap.type != TrapType.Mechanical)
            {
                return false;
            }
            return true;
        }

        private void SpecialItemDescription(System.Random random, RoomFeatureDungeon interestingItem)
        {
            // A 5% chance (d100 at or below 5) of a click description, which then makes
            // HighlightRoomFeature colour the feature blue; a null feature is skipped.
            if (utility.d100(random) <= 5 && interestingItem != null)
            {
                interestingItem.GenerateClickDescription(random);
            }
        }

        public void UpdateWater()
        {
            // Dry rooms hide the water plane entirely.
            if (dungeon.currentCard.wet)
            {
                water.gameObject.SetActive(true);
                if (dungeon.currentCard.WaterLevel >= 2.8f)
                {
                    // Lower the water a little so that player can't drown as easily
                    dungeon.currentCard.WaterLevel = dungeon.currentCard.dungeonRoomModel.height - 0.2f;
                }
                water.transform.position = new Vector3(water.transform.position.x, dungeon.currentCard.WaterLevel, water.transform.position.z);
                // Heights of 2 or more use the underwater camera effect, matching the threshold of
                // the rising-water coroutine.
                if (dungeon.currentCard.WaterLevel >= 2f)
                {
                    cameraScript.UnderWater();
                    if (dungeon.currentCard.waterSource == true)
                    {
                        LoggerEx.Log("This room is completely flooded! water is flowing into this room, maybe theres a way to drain the water...");
                    }
                }
                else
                {
                    cameraScript.Normal();
                }
            }
            else
            {
                water.gameObject.SetActive(false);
            }
        }

        public void StopOldRoomLogic()
        {
            // String-based stop pairs with the string-based start in Move.
            StopCoroutine("UpdateUnderWaterEffectGoingUp");

            // Each step is guarded so the method can run even when a reference was not found.
            if (cameraScript != null)
            {
                cameraScript.Normal();
            }

            if (dungeonCamera != null)
            {
                dungeonCamera.GetComponent<DungeonCameraRotationScript>().ResetCamera();
            }

            // Stops all audio, so each room's sounds start fresh from SetRoomSound.
            MasterAudioObjectController.StopAll();
        }

        // Recursive algorithm to check the 4 cardinal directions, recursively check that direction to if water / source or its flooded already
        //      The algorithm has a few unique things, including checking against the oldDirection, and being able to show adjacent rooms, without active raycasting.
        // The result is, that the player can flood another room, that's locked or closed, and create a path that gets flooded...
        public void CheckPathToWaterSource(Card card, WallFacing OldDirection, bool removeOldDirection)
        {
            // Base case, if this card is the source of the water, return that we found it.
            if (card.waterSource == true)
            {
                // Reaching the source drains every room on this level that it fed, and the search
                // stops there.
                DrainWaterSource(card);
                return;
            }

            // Otherwise, reset the card to empty water
            if (card.cardType == CardType.StairwayDown)
            {
                // Downward stairway rooms become fully dry; other rooms drop to a shallow 0.02 but
                // stay wet.
                card.WaterLevel = -0.1f;
                card.wet = false;
            }
            else
            {
                card.WaterLevel = 0.02f;
            }
            card.roomIsfullyFlooded = false;

            List<WallFacing> faceAdjacencies = new List<WallFacing>();
            // A copy, so removing the direction just come from does not change the card's own
            // list.
            faceAdjacencies.AddRange(card.GetAllowedDirections());

            if (removeOldDirection)
            {
                // Dropping the direction just come from stops the search from going straight back.
                faceAdjacencies.Remove(OldDirection);
            }

            foreach (WallFacing direction in faceAdjacencies)
            {
                WallFacing facingToCheck;
                // Each direction maps to itself, with any other value treated as West.
                WallFacing opposite = direction;

                switch (opposite)
                {
                    case WallFacing.North:
                        {
                            facingToCheck = WallFacing.North;
                        }
                        break;

                    case WallFacing.East:
                        {
                            facingToCheck = WallFacing.East;
                        }
                        break;

                    case WallFacing.South:
                        {
                            facingToCheck = WallFacing.South;
                        }
                        break;

                    default:
                        {
                            facingToCheck = WallFacing.West;
                        }
                        break;
                }

                foreach (RoomFeatureDungeon roomFeature in card.dungeonRoomModel.roomFeatures)
                {
                    if (roomFeature is Door && roomFeature.facing == facingToCheck)
                    {
                        Door door = roomFeature as Door;
                        // Water only passes through open doors.
                        switch (door.doorSharedData.GetDoorState())
                        {
                            case DoorStates.Open:
                                Card adjacentCard = dungeon.GetCardInDirection(card, direction, dungeon.currentLevelIndex);

                                // Continue the recursion algorithm flooded rooms don't need to be checked to flood up
                                if (adjacentCard.WaterLevel > 0.05f)
                                {
                                    CheckPathToWaterSource(adjacentCard, dungeon.GetOppositeDirection(direction), true);
                                }
                                break;
                        }
                    }
                }
            }
        }

        public void DrainWaterSource(Card waterSourceCard)
        {
            // Clears the source flag, then resets every card on the current level whose recorded
            // source coordinates match this card's x and y, using the same stairway and
            // shallow-water rules as CheckPathToWaterSource.
            waterSourceCard.waterSource = false;
            foreach (Card card in dungeon.dungeonLevels[dungeon.currentLevelIndex].cards)
            {
                if (card.waterSourceX == waterSourceCard.x && card.waterSourceY == waterSourceCard.y)
                {
                    if (card.cardType == CardType.StairwayDown)
                    {
                        card.WaterLevel = -0.1f;
                        card.wet = false;
                    }
                    else
                    {
                        card.WaterLevel = 0.02f;
                    }
                    card.roomIsfullyFlooded = false;
                }
            }
        }

        public async Task StartCameraCoroutine(WallFacing direction, Vector3 cameraEndTarget, System.Action doAfterTransition, System.Func<bool> transitionIsComplete = null)
        {
            // Starts from a clear overlay so the fade to black always begins transparent.
            this.fadeBlackImage.color = Color.clear;

            Sequence mySequence = DOTween.Sequence();
            float blackFadeDurationSeconds = 0.1f;
            float cameraDurationSeconds = blackFadeDurationSeconds;
            // The camera covers one fiftieth of the distance to the target; for example, a target
            // 5 units away gives a 0.1 unit move over 0.1 seconds, alongside the fade to black.
            float cameraDistanceToMove = Vector3.Distance(this.dungeonCamera.transform.position, cameraEndTarget) / 50f;
            Vector3 nextCameraTarget = Vector3.MoveTowards(this.dungeonCamera.transform.position, cameraEndTarget, cameraDistanceToMove);

            // Move us closer to the door or stairs.
            mySequence.Insert(0f, this.dungeonCamera.transform.DOMove(nextCameraTarget, cameraDurationSeconds).SetEase(Ease.OutSine));
            
            // Simultaneously, fade to black.
            mySequence.Insert(0f, this.fadeBlackImage.DOColor(Color.black, blackFadeDurationSeconds));
            
            mySequence.Play();

            // Waits until both tweens finish.
            await mySequence.AsyncWaitForCompletion();

            // Let voice-acted sounds finish first, for consistency
            await utility.WhileAsync(
                () => Game.Instance.soundsWorthWaitingFor.AreSoundsPlaying() || (transitionIsComplete != null && transitionIsComplete() == false),
                repeated: null,
                hardStop: 10000,
                everyNFrames: 20);
                
            doAfterTransition?.Invoke();
        }

        /// <summary>
        /// Called when the player is moving between rooms, presumably by pressing an arrow or WASD key,
        /// rather than by clicking a door.
        ///
        /// Clicks the door in the given direction if there is no patrol in the room and no encounter running.
        /// </summary>
        /// <param name="directionFacing">
        /// The direction, with north meaning "up the room" the only scenario it is not the same as the direction the player is facing is for the game's override input method.</param>
        public void MoveWithDoorsOnClick(WallFacing directionFacing)
        {
            // Each null guard logs an error and returns, since the loop below needs the whole
            // chain from dungeon to feature list and the encounter UI.
            if (dungeon is null)
            {
                DLogger.Error(457, $"{nameof(dungeon)} was null. The game is in an invalid state. Cannot move with a door on clicking it.", ProcessTag.View);
                return;
            }
            
            if (dungeon.currentCard is null)
            {
                DLogger.Error(458, $"{nameof(dungeon.currentCard)} was null. The game is in an invalid state. Cannot move with a door on clicking it.", ProcessTag.View);
                return;
            }

            if (dungeon.currentCard.dungeonRoomModel is null)
            {
                DLogger.Error(459, $"{nameof(dungeon.currentCard.dungeonRoomModel)} was null. The game is in an invalid state. Cannot move with a door on clicking it.", ProcessTag.View);
                return;
            }

            if (dungeon.currentCard.dungeonRoomModel.roomFeatures is null)
            {
                DLogger.Error(460, $"{nameof(dungeon.currentCard.dungeonRoomModel.roomFeatures)} was null. The game is in an invalid state. Cannot move with a door on clicking it.", ProcessTag.View);
                return;
            }

            if (HUDController.Instance == null)
            {
                DLogger.Error(461, $"{nameof(HUDController.Instance)} was null. The game is in an invalid state. Cannot move with a door on clicking it.", ProcessTag.View);
                return;
            }
            
            if (HUDController.Instance.encounterManagerUI == null)
            {
                DLogger.Error(462, $"{nameof(HUDController.Instance.encounterManagerUI)} was null. The game is in an invalid state. Cannot move with a door on clicking it.", ProcessTag.View);
                return;
            }
            
            // Only checks the throttle; the door's click handling leads to the move that resets
            // it.
            if (this.moveThrottle.IsCurrentlyThrottled())
            {
                return;
            }

            // Doors are not clicked while a patrol is in the room or an encounter is running.
            if (this.dungeon.currentCard.HasPatrol() == false &&
                HUDController.Instance.encounterManagerUI.CurrentEncounter == null)
            {
                foreach (RoomFeatureDungeon roomFeature in dungeon.currentCard.dungeonRoomModel.roomFeatures)
                {
                    // Null entries are logged and skipped instead of stopping the loop.
                    if (roomFeature is null)
                    {
                        DLogger.Error(463, $"{nameof(roomFeature)} was null. These should always be set to something, or else not added to our feature list.", ErrorSeverity.MustFix, ProcessTag.View);
                        continue;
                    }

                    switch (roomFeature)
                    {
                        // Clicks every door on the requested wall that passes the highlight rule.
                        case Door when roomFeature.facing == directionFacing && this.ShouldHighlight(roomFeature):
                            (roomFeature as Door)?.OnClick(this);

                            break;
                    }
                }
            }
        }

        public bool CanSee(RoomFeatureDungeon rf, Card room)
        {
            // Null features and features without a scene object count as not visible.
            if (rf == null)
            {
                DLogger.Error(74, "Tried to see a null RoomFeature.", ProcessTag.View);
                return false;
            }

            if (rf.gameObject == null)
            {
                DLogger.Error(464, "Tried to see a RoomFeature without a GameObject. RoomFeature: " + rf.name + " Prefab: " + rf.prefab, ProcessTag.View);
                return false;
            }

            // At least 3 of the 5 rays must reach the feature.
            int requiredNumberOfVisibleCorners = 3;

            // Offsets of 30% of the horizontal and vertical extents around a point raised by the
            // feature's vertical extent.
            Vector3 point = Vector3.right * rf.Extents.x * 0.3f;
            Vector3 pointY = Vector3.up * rf.Extents.y * 0.3f;

            Vector3 rfPosition = rf.gameObject.transform.position + Vector3.up * rf.Extents.y;
            
            // Starting from the middle of the top edge of the
            // feature, check the middle and four points
            // around it.
            List<Vector3> raycastTargets = new List<Vector3>
            {
                rfPosition,
                rfPosition - point + pointY,
                rfPosition - point - pointY,
                rfPosition + point + pointY,
                rfPosition + point - pointY
            };

            // Raycast to check whether the RoomFeature is visible,
            // by seeing if the point is in a collider
            RaycastHit hit;
            int numberOfVisibleCorners = 0;
            // Each ray runs from the camera toward a target with no length limit, and only the
            // first collider hit counts.
            foreach (var raycastTarget in raycastTargets)
            {
                var cameraPosition = dungeonCamera.transform.position;
                var raycastProbe = Physics.Raycast(
                    cameraPosition,
                    raycastTarget - cameraPosition,
                    out hit);

                if (raycastProbe && hit.transform != null)
                {
                    RoomFeatureWrapper hitRoomFeatureWrapper = hit.transform.GetComponentInParent<RoomFeatureWrapper>();
                    // A hit counts only if its wrapper's feature is this feature; for example, a
                    // door half behind a pillar with the centre and both right-hand rays reaching
                    // it scores 3 and is visible.
                    if (hitRoomFeatureWrapper != null && hitRoomFeatureWrapper.roomFeature == rf)
                    {
                        numberOfVisibleCorners++;
                    }
                }
            }

            if (numberOfVisibleCorners >= requiredNumberOfVisibleCorners)
            {
                return true;
            }

            return false;
        }


        /// <summary>Add sound when player moves into a new room.</summary>
        /// <param name="direction">Direction of sound</param>
        /// <param name="c">Card doing the generating.</param>
        /// <param name="distance">How far the door is from current room.</param>
        /// <param name="tempSources">Temporary holder for sources, will be sorted and then played when generation is complete.</param>
        private void AddSoundSource(WallFacing direction, Card c, int distance, List<SoundSource> tempSources)
        {
            // Only track current patrols if they're not in the current room, so we don't end up with double fighting sounds.
            if (c.HasPatrol() && distance > 0)
            {
                // Later race checks overwrite earlier ones; a race with no match keeps None.
                SoundSourceType sst = SoundSourceType.None;

                if (c.patrol.lair.race is RaceGoblin) { sst = SoundSourceType.Goblins; }
                if (c.patrol.lair.race is RaceBandit) { sst = SoundSourceType.Bandits; }
                if (c.patrol.lair.race is RaceSkeleton) { sst = SoundSourceType.Skeletons; }
                if (c.patrol.lair.race is RaceSpider) { sst = SoundSourceType.Spiders; }
                if (c.patrol.lair.race is RaceWolf) { sst = SoundSourceType.Wolves; }
                if (c.patrol.lair.race is RaceBat) { sst = SoundSourceType.Bats; }
                if (c.patrol.lair.race is RaceBoar) { sst = SoundSourceType.Boars; }
                if (c.patrol.lair.race is RaceCrocodon) { sst = SoundSourceType.Crocodon; }
                if (c.patrol.lair.race is RaceEttin) { sst = SoundSourceType.Ettin; }
                if (c.patrol.lair.race is RaceGargoyle) { sst = SoundSourceType.Gargoyle; }

                tempSources.Add(new SoundSource(sst, direction, distance));
            }
            // A water source adds its sound at any distance, unlike patrols.
            if (c.waterSource == true)
            {
                tempSources.Add(new SoundSource(SoundSourceType.WaterSource, direction, distance));
            }
        }

        /// <summary>
        /// Sound-related room generation.
        /// Some effects may reflect distance, doors, etc, so wait to run and try to play this after generation is complete.
        /// </summary>
        private void SetRoomSound()
        {
            // Dynamic room size calculation for updating reverb per room
            MasterAudioObjectController.SetReverbSize(dungeon.currentCard.sizeHeight * dungeon.currentCard.sizeLength * dungeon.currentCard.sizeWidth);

            // Reverb uses the room volume: height times length times width.
            var tempSources = new List<SoundSource>();

            // For each adjacent room, 
            var adjacentCards = dungeon.GetListOfAdjacentCardsWithDirections(dungeon.currentCard, dungeon.currentLevelIndex);

            // Direct neighbours are heard at distance 1 in their own direction.
            foreach (var item in adjacentCards)
            {
                var distance = 1;
                AddSoundSource(item.Item1, item.Item2, distance, tempSources);
            }

            // When we check "distance 2", we are using the list of rooms connected to the rooms
            // that are a part of our "distance 1" scan above.
            foreach (var dir1 in adjacentCards)
            {
                var distance = 2;

                // Rooms two steps away are heard at distance 2 through the direction of the
                // neighbour that leads to them.
                var connectedRooms = dungeon.GetListOfAdjacentCardsWithDirections(dir1.Item2, dungeon.currentLevelIndex);
                foreach (var item in connectedRooms)
                {
                    AddSoundSource(dir1.Item1, item.Item2, distance, tempSources);
                }
            }

            //Calculate the closest of each direction.
            var closestBySource = new List<SoundSource>();
            // For each direction and each source type heard there, keeps the entry with the
            // smallest distance.
            foreach (var direction in tempSources.Select(x => x.direction).Distinct())
            {
                foreach (var source in tempSources.Where(x => x.direction == direction).Select(x => x.source))
                {
                    var closest = tempSources.Where(x => x.direction == direction && x.source == source).OrderBy(x => x.distance).First();
                    closestBySource.Add(closest);
                }
            }

            foreach (var source in closestBySource)
            {
                // Each kept source plays through PlayDirectionalSound.
                PlayDirectionalSound(source.Key, source.direction, source.distance);
            }
        }

        public static void PlayDirectionalSound(string trigger, WallFacing direction, int distance)
        {
            float x = 0;
            float y = 0;
            float z = 0;

            // North puts the sound at +z distance, south at minus distance plus 1, west at +x and
            // east at -x; for example, north at distance 2 gives (0, 0, 2) and south at distance 2
            // gives (0, 0, -1).
            if (direction == WallFacing.North)
            {
                z = distance;
            }
            else if (direction == WallFacing.South)
            {
                z = (-1 * distance) + 1; // -1 because the after effect of distance calcs makes it -2
            }
            else if (direction == WallFacing.West)
            {
                x = distance;
            }
            else if (direction == WallFacing.East)
            {
                x = -1 * distance;
            }

            // Broadcasts the trigger and position for the audio side to play.
            Messenger<string, Vector3>.Broadcast(Events.PlaySoundAtPosition, trigger, new Vector3(x, y, z));
        }

        private void OnPartyMemberSelected(Character character)
        {
            // Picking a different NPC opens the dialog, makes them current, records the visit to
            // this lair, and shows their greeting with the talk menu; picking the current NPC
            // closes the dialog.
            if (Game.Instance.CurrentNPC != character)
            {
                Messenger.Broadcast(Events.OpenNPCDialog);
                Game.Instance.SetCurrentNPC(character);
                character.Visit(dungeon.lair);
                Dungeons.CurrentDungeon = dungeon;
                SystemConversation.SetPrimaryConversationText(character.GreetThePlayer());
                InteractionTalkMenu.TalkMenu(null);
            }
            else
            {
                Messenger.Broadcast(Events.HideNPCDialog);
            }
        }

        private void OnConversationEnded()
        {
            if (dialogueMenuCanvas != null)
            {
                // A missing canvas is silently ignored when hiding but logged when showing.
                dialogueMenuCanvas.SetActive(false);
            }
        }

        private void OnConversationStarted()
        {
            if (dialogueMenuCanvas == null)
            {
                DLogger.Error(75, "Unable to start conversation. The `dialogueMenuCanvas` wasn't found.", ProcessTag.Interaction);
            }
            else
            {
                dialogueMenuCanvas.SetActive(true);
            }
        }


        public void SetAmbientOcclusion()
        {
            // Finds the post-processing volume under this object by custom tag and switches HBAO
            // on or off from the user setting.
            var postProcessingVolume = gameObject.GetChildByCustomTag<Volume>("PostProcessing");

            if (postProcessingVolume.profile.TryGet(out HorizonBasedAmbientOcclusion.Universal.HBAO ambientOcclusion))
            {
                ambientOcclusion.active = ApplicationMaster.Instance.Settings.usingAmbientOcclusion;
            }
            else
            {
                // A profile without HBAO is logged and left as it is.
                DLogger.Error(76, "No HBAO found!", ProcessTag.Graphics);
            }
        }

        public void OutputLoot()
        {
            // Unseeded generator, so each run gives different loot.
            var rng = utility.NewRandom();
            string output = "";
            foreach (DungeonLevel dungeonLevel in dungeon.dungeonLevels)
            {
                output += "Level " + dungeonLevel.level;
                foreach (Card card in dungeonLevel.cards)
                {
                    output += "\n" + card.dungeonRoomModel.RoomType?.ToString();
                    this.dg.LoadRoom(card.dungeonRoomModel);
                    HideTreasures(rng, card);
                    foreach (RoomFeatureDungeon loc in card.dungeonRoomModel.searchables)
                    {
                        if (loc.HasItem)
                        {
                            foreach (Reward loot in loc.items)
                            {
                                output += "\n\t" + loot.Output();
                            }
                        }
                    }
                }
            }
            // Writes the report to loot.txt relative to the working directory.
            System.IO.File.WriteAllText("loot.txt", output);
        }

        public static void TestTeleportToChieftain()
        {
            if (Dungeons.CurrentDungeon != null)
            {
                Dungeon dungeon = Dungeons.CurrentDungeon;
                // find card with chief
                IEnumerable<Card> patrolCards = dungeon.dungeonLevels.SelectMany(dl => dl.cards).Where(c => c.patrol != null);
                Card patrolCard = patrolCards.FirstOrDefault(c => c.patrol.chieftain);

                if (patrolCard == null)
                {
                    patrolCard = patrolCards.OrderBy(c => c.patrol.budget).LastOrDefault();
                    DLogger.Log("No chieftain found", ProcessTag.View);
                }

                if (patrolCard != null)
                {
                    dungeon.Teleport(patrolCard.x, patrolCard.y, patrolCard.dungeonLevel);
                    // Teleporting only changes the dungeon's position, so the room is built
                    // through the static scene reference.
                    currentDungeonScene.GenerateAndEnterCurrentRoom();
                    return;
                }

                DLogger.Log("No patrol found...", ProcessTag.View);
            }
        }

        public static void TeleportToExit()
        {
            if (Dungeons.CurrentDungeon != null)
            {
                var dungeon = Dungeons.CurrentDungeon;
                
                // Takes the first exit found across all levels.
                Card exit =
                    dungeon.dungeonLevels.SelectMany(dl => dl.cards)
                        .FirstOrDefault(x => x.roomType == RoomTypeDungeon.Exit);

                if (exit == null)
                {
                    DLogger.Log("Tried to teleport to the exit, but no exit could be found to the dungeon. There is no escape.", ProcessTag.View);
                    return;
                }
                
                dungeon.Teleport(exit.x, exit.y, exit.dungeonLevel);
                currentDungeonScene.GenerateAndEnterCurrentRoom();
            }
        }

        public static void TeleportToHostage()
        {
            System.Random rng = utility.NewRandom();

            if (Dungeons.CurrentDungeon != null)
            {
                Dungeon dungeon = Dungeons.CurrentDungeon;
                // Picks a random recorded hostage location.
                Card landmark = utility.ChooseOne(rng, dungeon.hostageLocations);

                if (landmark != null)
                {
                    dungeon.Teleport(landmark.x, landmark.y, landmark.dungeonLevel);
                    
                    currentDungeonScene.GenerateAndEnterCurrentRoom();
                }
                else
                {
                    DLogger.Log("No hostage found", ProcessTag.View);
                }
            }
        }

        public static void PrintRoomCoordinates()
        {
            if (Dungeons.CurrentDungeon != null)
            {
                var dungeon = Dungeons.CurrentDungeon;
                // Logs the current card with its width, length and height.
                DLogger.Log($"Card: {dungeon.currentCard}\nWidth:{dungeon.currentCard.sizeWidth}\tDepth:{dungeon.currentCard.sizeLength}\tHeight:{dungeon.currentCard.sizeHeight}\n", ProcessTag.View);
            }
        }

        public static void RegenerateCurrentRoom()
        {
            if (Dungeons.CurrentDungeon != null)
            {
                var dungeon = Dungeons.CurrentDungeon;

                // Regenerates until doors and levers are visible, then clears alreadyEntered so
                // entering hides treasure again and counts the room as newly explored.
                currentDungeonScene.RegenerateTheRoomUntilTheyAre(dungeon.currentCard);
                dungeon.currentCard.alreadyEntered = false;
                currentDungeonScene.GenerateAndEnterCurrentRoom();
            }
        }

        [QFSW.QC.Command]
        [QFSW.QC.CommandDescription("Lists the available quest items, keys, and levers that have been placed in the current dungeon.")]
        public static void ListTreasureLocations()
        {
            // Reports dungeon-wide treasures not yet placed, each room's own unplaced treasures
            // and levers, then every recorded placement, marking it retrieved when the feature no
            // longer holds the reward.
            if (Dungeons.CurrentDungeon != null)
            {
                var dungeon = Dungeons.CurrentDungeon;

                var output = "";

                foreach (Reward treasure in dungeon.treasures)
                {
                    output += string.Format("{0} not yet placed\n", treasure.item);
                }

                foreach (var card in dungeon.dungeonLevels.SelectMany(dl => dl.cards))
                {
                    foreach (var treasure in card.treasures)
                    {
                        output += string.Format("{0} not yet placed in room {1}\n", treasure, card);
                    }

                    var levers = card.dungeonRoomModel.roomFeatures.OfType<Lever>();
                    foreach (var lever in levers)
                    {
                        output += string.Format("{0} placed in room {1}\n", lever, card);
                    }
                }

                foreach (var placement in dungeon.itemPlacement)
                {
                    var reward = placement.Item1;
                    var room = placement.Item2;
                    var roomFeature = placement.Item3;

                    if (roomFeature == null)
                    {
                        output += string.Format("{0} placed on the ground in {1}\n", reward, room);
                    }
                    else if (roomFeature.items.Contains(reward))
                    {
                        output += string.Format("{0} placed in {1} in {2}\n", reward, roomFeature.name, room);
                    }
                    else
                    {
                        output += string.Format("{0} was placed in {1} in {2}. It appears to have been retrieved.\n", reward, roomFeature.name, room);
                    }
                }

                DLogger.Log(output, ProcessTag.View);
            }
        }

        /// <summary>
        /// An empty name makes the file name come from the room type.
        /// </summary>
        public static void SaveDungeonRoom() { SaveDungeonRoom(""); }
        
        public static void SaveDungeonRoom(string saveFile)
        {
            if (Dungeons.CurrentDungeon != null)
            {
                var dungeon = Dungeons.CurrentDungeon;
                DungeonRoomModel room = dungeon.currentCard.dungeonRoomModel;

                // For example, an empty name in a Hallway gives Hallway.room, and a name without
                // the .room extension has it appended.
                string roomName = System.Enum.GetName(typeof(RoomTypeDungeon), dungeon.currentCard.roomType);
                if (saveFile == "")
                {
                    saveFile = string.Format("{0}.room", roomName);
                }
                else if (!saveFile.EndsWith(".room"))
                {
                    saveFile += ".room";
                }

                // Serializes the current room model as is.
                Game.SerializeRaw(room, saveFile);
                DLogger.Log($"Saved room to {saveFile}.", ProcessTag.View, ProcessTag.Console);
            }
        }

        public static void CollectAllLoot()
        {
            // Still a console window cheat.
            if (Dungeons.CurrentDungeon == null) return;

            Defiance.Chain chain = new Defiance.Chain();

            // Queues a click on every feature that holds items into one chain, which the sequencer
            // runs in order.
            foreach (var rf in Dungeons.CurrentDungeon.currentCard.dungeonRoomModel.roomFeatures.Where(x => x.HasItem))
            {
                chain.actions.Add(new ActionDelegate(() => rf.OnClick(currentDungeonScene), "rf.OnClick()"));
            }

            Defiance.Sequencer.AddChain(chain);
        }

        public static void MoveThroughDoor(WallFacing facing)
        {
            if (Dungeons.CurrentDungeon == null) return;

            // North on entrance or upward stairs goes up a level, north on downward stairs goes
            // down; otherwise Move runs with no door, so water never spreads this way.
            if (facing == WallFacing.North &&
                (Dungeons.CurrentDungeon.currentCard.cardType == CardType.Entrance || Dungeons.CurrentDungeon.currentCard.cardType == CardType.StairwayUp))
            {
                currentDungeonScene.GoUpADungeonLevel();
                return;
            }

            if (facing == WallFacing.North && Dungeons.CurrentDungeon.currentCard.cardType == CardType.StairwayDown)
            {
                currentDungeonScene.GoDownADungeonLevel();
                return;
            }
            
            currentDungeonScene.Move(facing);
        }

        public static void LightCurrentRoom()
        {
            if (Dungeons.CurrentDungeon == null) return;
            
            // Lit torches make ShouldDarkenBehindHUD return false and ShouldHighlight return true
            // for every feature in this room.
            Dungeons.CurrentDungeon.currentCard.SetTorchesAreLit(true);
            Messenger.Broadcast(Events.RefreshDarkenedBackground);
        }

        /// <summary>
        /// Compares unscaled time with the last reset, so pausing with time scale does not stretch
        /// the cooldown.
        /// </summary>
        private class MoveThrottle
        {
            private float timeOfLastMoveInitiation;

            private float GetTimeOnCurrentFrame
            {
                get
                {
                    return Time.unscaledTime;
                }
            }

            public bool IsCurrentlyThrottled()
            {
                // For example, with a throttle time of 0.5 and a reset at 10.0, a move at 10.3 is
                // throttled and one at 10.6 is allowed.
                return GetTimeOnCurrentFrame - timeOfLastMoveInitiation < Constants.DungeonRoomMoveThrottleTime;
            }

            public void Reset()
            {
                // Records when the last move finished.
                timeOfLastMoveInitiation = GetTimeOnCurrentFrame;
            }
        }
    }
}
