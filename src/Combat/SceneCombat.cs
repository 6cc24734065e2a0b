/*
 * Runs one combat encounter in Unity. The static LaunchBattle fills in default settings, and the
 * instance LaunchBattle creates the Battle, draws the grid, player, enemies and props, and starts
 * the first round. Player input comes in through grid-cell events and RunPlayerAction, which
 * drains a queue of actions one at a time and checks after each whether the battle is over.
 * ProcessTurn advances the turn order and recurses while it auto-continues, and both EndTurn and
 * Wait feed into it. The static battle and instance fields are shared by every static entry point,
 * and FinishAndLeaveCombat hands loot and HP back to the game before tearing the battle down
 * through Dispose.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Archmage.Legacy;
using QFSW.QC;
using Archmage.Combat.UI;
using Archmage.DataStructure;
using Archmage.UI;
using Archmage.UI.Transition;
using Defiance;
using Steamworks;

namespace Archmage.Combat {
    [CommandPrefix("Combat.")]
    public class SceneCombat : MonoBehaviour {
        /// <summary>
        /// Static so that the static EndTurn, Dispose and LaunchBattle can reach the current
        /// battle. Dispose does not clear it, so it still refers to the last battle after teardown.
        /// </summary>
        public static Battle battle;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy. The static EndTurn goes through it to reach
        /// ProcessTurn, so EndTurn needs a live scene.
        /// </summary>
        public static SceneCombat instance;
        /// <summary>
        /// First-in, first-out queue of pending player actions. RunPlayerAction fills it, and only
        /// the call that set isRunningPlayerActions drains it.
        /// </summary>
        private ConcurrentQueue<PlayerBattleAction> playerActions = new ConcurrentQueue<PlayerBattleAction>();

        [GetByTag("CombatGridInfoContainer")]
        [SerializeField]
        private Transform combatGridInfoContainer;
        [GetByTag("GridController")]
        [SerializeField]
        public UIGridController uiGridController;
        [GetByTag("EnemyContainer")]
        [SerializeField]
        private Transform gridBattleObjectContainer;
        [GetByTag("PlayerHeadPosition")]
        [SerializeField]
        private Transform playerHeadPosition;
        [GetByTag("CombatLogUI")]
        [SerializeField]
        private CombatLogUI combatLogUI;
        [GetByTag("Background")]
        [SerializeField]
        private Image backgroundImage;
        [GetByTag("FarBackground")]
        [SerializeField]
        private Image farBackgroundImage;

        /// <summary>
        /// Guards against re-entrant draining: a second RunPlayerAction call while one is running
        /// queues its action for the running drain and returns.
        /// </summary>
        private bool isRunningPlayerActions;

        /// <summary>
        /// Raised just before a queue drain starts. Awake hooks it to hide the spell border.
        /// </summary>
        public event Action StartedProcessingAction;
        /// <summary>
        /// Raised after a drain finishes, before the UI is re-enabled. Awake hooks it to show the
        /// spell border again.
        /// </summary>
        public event Action FinishedProcessingAction;
        /// <summary>
        /// Raised each time the cursor enters or leaves a grid cell, before any dispatch for the
        /// selected instance.
        /// </summary>
        public event Action TargetedSpotChanged;
        /// <summary>
        /// Raised at the end of the instance LaunchBattle, once the first round's turn processing
        /// has completed.
        /// </summary>
        public event Action BattleStarted;

        /// <summary>
        /// Found by name on enable and kept inactive while this component is enabled.
        /// </summary>
        private GameObject mainCamera;
        /// <summary>
        /// The spell or item the player has chosen. While it is null, hovering and clicking cells
        /// only update transparency.
        /// </summary>
        public InstanceUsableInCombat selectedInstance;
        /// <summary>
        /// The one object currently faded because it sits at the cell above the hovered one. It is
        /// null when nothing is faded.
        /// </summary>
        private GraphicBattleObject blockingBattleObject;

        /// <summary>
        /// Every subscription made here is removed in OnDestroy, so additions and removals must
        /// stay paired.
        /// </summary>
        private void Awake() {
            instance = this;
            uiGridController.OnBattleSpotSelected += GridCellEntered;
            uiGridController.OnBattleSpotDeselected += GridCellLeft;
            uiGridController.OnBattleSpotConfirmed += GridCellClicked;
            StartedProcessingAction += SpellCastingBorderManager.HideSpellBorder;
            FinishedProcessingAction += SpellCastingBorderManager.ShowSpellBorder;
            Messenger.AddListener(Events.WaitAction, Wait);
            // Entering combat stops location audio and starts the combat overlays. OnDestroy stops
            // the overlays again.
            Messenger.Broadcast(Events.StopLocationAudio);
            Messenger.Broadcast(Events.PlayCombatOverlays);
        }

        /// <summary>
        /// If no object named "Main Camera" exists, nothing is toggled here or in OnDisable.
        /// </summary>
        private void OnEnable() {
            mainCamera = GameObject.Find("Main Camera");

            if (mainCamera != null) {
                mainCamera.SetActive(false);
            }
        }

        private void OnDisable() {
            if (mainCamera != null) {
                mainCamera.SetActive(true);
            }
        }

        private void OnDestroy() {
            instance = null;
            uiGridController.OnBattleSpotSelected -= GridCellEntered;
            uiGridController.OnBattleSpotDeselected -= GridCellLeft;
            uiGridController.OnBattleSpotConfirmed -= GridCellClicked;
            StartedProcessingAction -= SpellCastingBorderManager.HideSpellBorder;
            FinishedProcessingAction -= SpellCastingBorderManager.ShowSpellBorder;
            Messenger.RemoveListener(Events.WaitAction, Wait);
            Messenger.Broadcast(Events.StopCombatOverlays);
        }

        private void Update() {
            Sequencer.Process();
        }

        /// <summary>
        /// Save returns early, so no other key is handled in that frame. Inventory takes precedence
        /// over InventoryToggleAll. GameMenu opens the settings window, or cancels it if it is
        /// already open.
        /// </summary>
        public virtual void KeyHandler() {
            if (Input.GetKeyDown(Keys.Save)) {
                Game.Instance.TrySaveWithoutQuitting();
                return;
            }

            if (Input.GetKeyDown(Keys.CharacterSheet)) {
                Messenger.Broadcast(Events.CharacterSheet);
            }

            if (Input.GetKeyDown(Keys.Inventory)) {
                InventorySystemWindow.ToggleInventory();
            } else if (Input.GetKeyDown(Keys.InventoryToggleAll)) {
                InventorySystemWindow.ShowAllInventories();
            }

            if (Input.GetKeyDown(Keys.OpenBugReportWindow)) {
                WindowBugReport.Create();
            }

            if (Input.GetKeyDown(Keys.QuestLog)) {
                Messenger.Broadcast(Events.QuestLog);
            }

            if (Input.GetKeyDown(Keys.GameMenu)) {
                if (WindowSettings.instance == null) {
                    WindowSettings.Create();
                } else {
                    WindowSettings.instance.CancelSettings();
                }
            }
        }

        /// <summary>
        /// TargetedSpotChanged and the transparency update run even when nothing is selected. The
        /// cursor dispatch waits for the selected instance's owner context first.
        /// </summary>
        private async void GridCellEntered(UIBattleSpot uiBattleSpot) {
            GridSpot targetSpot = uiBattleSpot.GetBattleSpot();
            TargetedSpotChanged?.Invoke();
            MakeBlockedBattleObjectsTransparent();

            if (selectedInstance == null) {
                return;
            }

            await CursorEnteredBattleSpot.Dispatch(await selectedInstance.GetOwnerContext(), targetSpot);
        }

        /// <summary>
        /// Mirrors GridCellEntered: it restores any faded object, then dispatches the leave event
        /// for the selected instance.
        /// </summary>
        private async void GridCellLeft(UIBattleSpot uiBattleSpot) {
            GridSpot targetSpot = uiBattleSpot.GetBattleSpot();
            TargetedSpotChanged?.Invoke();
            MakePreviouslyBlockedBattleObjectsVisible();

            if (selectedInstance == null) {
                return;
            }

            await CursorLeftBattleSpot.Dispatch(await selectedInstance.GetOwnerContext(), targetSpot);
        }

        /// <summary>
        /// Subscribed to MoveGraphic for every added object, so a move re-evaluates fading for the
        /// current hover. The moved object itself is not used.
        /// </summary>
        private void TryTransparency(GraphicBattleObject graphicBattleObject) {
            MakeBlockedBattleObjectsTransparent();
        }

        private void MakePreviouslyBlockedBattleObjectsVisible() {
            if (blockingBattleObject != null) {
                blockingBattleObject.StopSeeThrough();
                blockingBattleObject = null;
            }
        }

        /// <summary>
        /// Fades only the object in the cell directly above the hovered cell, and only when the
        /// hovered cell holds an object. For example, hovering (3,4) with an object there fades the
        /// object at (3,3). Hovering an empty cell, or having no cell selected, restores whatever
        /// was faded.
        /// </summary>
        private void MakeBlockedBattleObjectsTransparent() {
            UIBattleSpot selectedBattleSpot = uiGridController.GetSelectedBattleSpot();

            if (selectedBattleSpot == null) {
                MakePreviouslyBlockedBattleObjectsVisible();
                return;
            }

            Vector3Int selectedGridLocation = selectedBattleSpot.GetGridPosition();

            GridSpot gridSpotAtSelectedLocation = battle.GetGridSpot(selectedGridLocation.x, selectedGridLocation.y);

            GraphicBattleObject graphicBattleObjectAtSpot = GraphicBattleObjectManager.GetGraphicBattleObjectAtSpot(gridSpotAtSelectedLocation);
            if (graphicBattleObjectAtSpot == null) {
                MakePreviouslyBlockedBattleObjectsVisible();
                return;
            }

            GridSpot gridSpotAboveSelectedLocation = battle.GetGridSpot(selectedGridLocation.x, selectedGridLocation.y - 1);

            GraphicBattleObject graphicBattleObjectAboveSpot = GraphicBattleObjectManager.GetGraphicBattleObjectAtSpot(gridSpotAboveSelectedLocation);
            // The same object is already faded, or both are null, so nothing changes and nothing
            // flickers.
            if (graphicBattleObjectAboveSpot == blockingBattleObject) {
                return;
            }

            // The previous blocker is restored before the new one is faded, so at most one object
            // is see-through at a time.
            MakePreviouslyBlockedBattleObjectsVisible();

            if (graphicBattleObjectAboveSpot != null) {
                graphicBattleObjectAboveSpot.MakeSeeThrough();
            }

            blockingBattleObject = graphicBattleObjectAboveSpot;
        }

        /// <summary>
        /// A click without a selected instance does nothing. Otherwise the instance is used on that
        /// spot by the battle's player.
        /// </summary>
        private async void GridCellClicked(UIBattleSpot uiBattleSpot) {
            GridSpot selectedSpot = uiBattleSpot.GetBattleSpot();

            if (selectedInstance != null) {
                await selectedInstance.UseOnBattleSpot(battle.Player, selectedSpot);
            }
        }

        /// <summary>
        /// If the battle is already over, the action is dropped. A call that arrives during a drain
        /// only enqueues its action and returns. The running loop picks it up because it re-checks
        /// Count on every pass. Player-action UI and grid icons stay disabled for the whole drain.
        /// </summary>
        public async Task RunPlayerAction(PlayerBattleAction action) {
            bool isBattleOver = await battle.CheckBattleOver(battle.context);

            if (!isBattleOver) {
                playerActions.Enqueue(action);
            }

            if (isRunningPlayerActions) {
                return;
            }

            isRunningPlayerActions = true;
            UIElementManager.DisableAllWithTag(UIElementTag.PlayerAction);
            uiGridController.HideIcons();
            StartedProcessingAction?.Invoke();

            while (playerActions.Count > 0) {
                // The null check below covers the case where TryDequeue found nothing.
                playerActions.TryDequeue(out PlayerBattleAction currentAction);

                if (currentAction != null) {
                    // Each action runs on a fresh battle strand, so its records are kept apart
                    // from the previous action's.
                    await battle.StartNewBattleStrand();
                    await currentAction.Invoke();

                    isBattleOver = await battle.CheckBattleOver(battle.context);

                    // Once the battle is over, remaining queued actions are discarded, there is a
                    // 1000 ms pause, and then the result is handled. The loop then ends because
                    // the queue is empty.
                    if (isBattleOver) {
                        playerActions.Clear();
                        await Task.Delay(1000);
                        await ProcessBattleOver(battle.context);
                    }
                }
            }

            // Restores the UI in roughly reverse order and re-evaluates which spell buttons can be
            // cast.
            FinishedProcessingAction?.Invoke();
            isRunningPlayerActions = false;
            uiGridController.ShowIcons();
            UIElementManager.EnableAllWithTag(UIElementTag.PlayerAction);
            UpdateSidebarButtonInteractability();

            // Ends the turn automatically when the player has no AP left. For example, a last
            // spell that brings ap from 2 to 0 triggers EndTurn, unless combat has finished.
            if (!battle.IsCombatFinished() && battle.Player.ap <= 0) {
                EndTurn();
            }

        }

        /// <summary>
        /// Each spell is checked in turn with an await, so buttons update one by one as their
        /// checks complete.
        /// </summary>
        public async void UpdateSidebarButtonInteractability() {
            foreach ((Spell spell, ButtonElement button) in SpellSidebar.SpellButtons) {
                if (await spell.IsAbleToCast(battle.Player)) {
                    button.EnableLocally();
                } else {
                    button.DisableLocally();
                }
            }
        }

        /// <summary>
        /// Tears down any previous battle first, then takes a snapshot of the playlist so
        /// FinishAndLeaveCombat can restore it, and plays "&lt;family name&gt; Standard". The
        /// layout is picked by difficulty and its guid is recorded in BattleMaster. The battle
        /// starts before DisplayBattleStart builds its visuals, and only then does the first round
        /// run.
        /// </summary>
        public async Task LaunchBattle(SceneSetup sceneSetup, BattleFamily family, BattleDifficulty difficulty, BattleTerrain terrain, Patrol patrol, Context parentContext) {
            Dispose();
            MasterAudioObjectController.TakePlaylistSnapshot();
            MasterAudioObjectController.PlayMusic(family.name + " Standard");

            battle = await Battle.CreateBattle(parentContext);
            battle.patrol = patrol;

            BattleLayout layout = family.GetLayout(difficulty);
            BattleMaster.lastLayoutGuid = layout.guid;

            await battle.context.StartNewBattleStrand();

            await battle.StartBattle(layout, family, terrain).DLogMultithreadedExceptions();

            await DisplayBattleStart();
            await Task.Delay(1);

            await StartNewRound();
            BattleStarted.Invoke();
        }

        /// <summary>
        /// Each round gets its own child context named "Start Round", and the turn is processed
        /// within it.
        /// </summary>
        public async Task StartNewRound() {
            Game.Instance.CheckTutorial(Tutorial.Combat);
            Context roundContext = battle.context.CreateChildContext("Start Round");
            await ProcessTurn(roundContext);
        }

        /// <summary>
        /// Processes the next turn-order entry, checks for battle end, and renders the turn. It
        /// then either handles the battle end or recurses with the same context until ProcessNext
        /// returns false.
        /// </summary>
        public async Task ProcessTurn(Context context) {
            await battle.context.StartNewBattleStrand();

            bool autoContinues = await battle.turnOrder.ProcessNext(context);
            bool isBattleOver = await battle.CheckBattleOver(context);

            // The turn is rendered even when the battle has ended, so its effects show before any
            // banner.
            await DisplayTurn(context);

            if (isBattleOver) {
                await ProcessBattleOver(context);
                return;
            }

            if (autoContinues) {
                await ProcessTurn(context);
            }
        }

        /// <summary>
        /// Reads the first BattleOverRecord on the context's strand. Defeat shows a banner, then
        /// game over. Running marks the flight and shows loot with no banner. A win shows a banner
        /// and loot, kills the patrol, broadcasts the defeated rival if there is one, and plays a
        /// stinger.
        /// </summary>
        public async Task ProcessBattleOver(Context context) {
            BattleStrand strand = await context.Get<ValueFunctionBattleStrand, BattleStrand>();
            BattleOverRecord battleOverRecord = strand.battleRecords.OfType<BattleOverRecord>().FirstOrDefault();

            // Player-action UI is disabled for every result, including any result not handled by
            // the switch.
            UIElementManager.DisableAllWithTag(UIElementTag.PlayerAction);
            Archmage.UI.WindowCastboxBase<Spell>.CloseAny();

            switch (battleOverRecord.battleResult) {
                case BattleResult.PlayerDied:
                    await ShowBanner("Defeat", 2.25f);
                    Game.Instance.GameOver(GameOverReason.Dead);
                    break;
                case BattleResult.PlayerRan:
                    battle.playerHasFledSuccessfully = true;
                    DisplayLootScreen();
                    break;
                case BattleResult.PlayerWon:
                    await ShowBanner("Victory", 2.25f);
                    DisplayLootScreen();
                    battle.KillPatrol();
                    Character rival = await battle.context.Get<ValueFunctionTargetPrimaryRival, Character>();
                    if (rival != null) {
                        Messenger<Character>.Broadcast(Events.DefeatRivalInDuel, rival);
                    }

                    MasterAudioObjectController.PlaySoundDirect("MX_Stinger_CombatVictory");
                    break;
            }
        }

        /// <summary>
        /// Loot is calculated before the results window opens. Closing that window calls
        /// FinishAndLeaveCombat.
        /// </summary>
        private void DisplayLootScreen() {
            battle.CalculateCombatLoot();

            CombatResultsUI resultsUI = CombatResultsUI.Create(battle.loot);
            resultsUI.OnClose += FinishAndLeaveCombat;
        }

        /// <summary>
        /// Init must complete before Execute.
        /// </summary>
        private async Task DisplayTurn(Context context) {
            BattleStrandRenderer turnRenderer = new TurnRenderer(context);
            await turnRenderer.Init();
            await turnRenderer.Execute();
        }

        /// <summary>
        /// Records PlayerRan on the battle context first, so ProcessBattleOver finds that record on
        /// the strand.
        /// </summary>
        public async Task PlayerRunAway() {
            await battle.context.RecordAndDispatch(new BattleOverRecord(BattleResult.PlayerRan));
            await ProcessBattleOver(battle.context);
        }

        public void HighlightGridPosition(Vector3Int gridPosition, string image) {
            uiGridController.HighlightGridCell(gridPosition, image);
        }

        public void UnhighlightGridCells() {
            uiGridController.UnhighlightGridCells();
        }

        public void AddLog(string text) {
            combatLogUI.DisplayText(text);
        }

        /// <summary>
        /// The graphic is created under this transform and registered through AddBattleObject,
        /// which also hooks transparency updates.
        /// </summary>
        public async Task AddPlayer(BattleObject player) {
            GraphicPlayer graphicPlayer = await GraphicPlayer.Create(player, transform);
            await AddBattleObject(player, graphicPlayer);
        }

        public async Task AddCompanion(BattleObject player) {
            GraphicCompanion graphicPlayer = await GraphicCompanion.Create(transform);
            await AddBattleObject(player, graphicPlayer);
        }

        /// <summary>
        /// Subscribing TryTransparency here means every registered object re-checks fading when it
        /// moves.
        /// </summary>
        private async Task AddBattleObject(BattleObject battleObject, GraphicBattleObject graphicBattleObject) {
            await GraphicBattleObjectManager.AddGraphicBattleObject(battleObject, graphicBattleObject);
            graphicBattleObject.MoveGraphic += TryTransparency;
        }

        /// <summary>
        /// The object is placed at the world position of its grid position. It gets a Spine graphic
        /// when its template has skeleton data, and an image otherwise.
        /// </summary>
        public async Task AddGridBattleObject(BattleObject battleObject) {
            BattleObjectTemplate template = battleObject.template;

            Vector3Int gridPosition = battleObject.Get<PositionComponent>().GetPosition();
            Vector3 worldPosition = uiGridController.GetGridWorldPosition(gridPosition);

            GraphicBattleObject graphicBattleObject;

            if (template.GetSkeletonData(battleObject.context) != null) {
                graphicBattleObject = GraphicBattleObjectSpine.Create(gridBattleObjectContainer, battleObject, worldPosition, playerHeadPosition).Result;
            } else {
                graphicBattleObject = GraphicBattleObjectImage.Create(gridBattleObjectContainer, battleObject, worldPosition, playerHeadPosition).Result;
            }

            // An info panel is attached unless the template sets showUI to false; the default is
            // true.
            if (template.GetTemplateValueOrDefault("showUI", true)) {
                GridBattleObjectInfo.Create(graphicBattleObject.transform, template.GetBattleObjectInfo(), battleObject.GetOwnerContext(), graphicBattleObject);
            }
            
            await AddBattleObject(battleObject, graphicBattleObject);
        }

        /// <summary>
        /// The path is taken relative to Textures/Combat/CombatBackgrounds/.
        /// </summary>
        public void SetFarBackgroundImage(string imagePath) {
            farBackgroundImage.sprite = SpriteCache.GetImage("Textures/Combat/CombatBackgrounds/" + imagePath);
        }

        public void SetBackgroundImage(string imagePath) {
            backgroundImage.sprite = SpriteCache.GetImage("Textures/Combat/CombatBackgrounds/" + imagePath);
        }

        public async Task ShowBanner(string text, float timeUp = 2.25f) {
            await CombatBanner.Create(transform, text, timeUp);
        }

        /// <summary>
        /// Closes any open castbox and processes the next turn in a child context named "Turn
        /// Ended".
        /// </summary>
        public async static void EndTurn() {
            Archmage.UI.WindowCastboxBase<Spell>.CloseAny();
            Context turnContext = battle.context.CreateChildContext("Turn Ended");
            await instance.ProcessTurn(turnContext);
        }

        /// <summary>
        /// Focus: the player's unused AP is converted to Ara, then the turn ends.
        /// </summary>
        private async void Wait() {
            BattleObject player = battle.Player;
            // The cast truncates. For example, ap 3 with 1.5 Ara per AP gives 4 Ara, not 4.5. AP
            // is then set to 0.
            await player.AdjustAra((int)(player.ap * Constants.araGainedPerAPWhileWaiting), battle.context);
            await player.AdjustAP(-player.ap, battle.context);
            EndTurn();
        }

        /// <summary>
        /// The order of steps matters. Loot is handed out first: Purses are used and every other
        /// item goes to the inventory. A null loot hands out nothing. HP is copied back, contexts
        /// are transferred, and the HUD is closed. The battle-over record is read before Dispose,
        /// because the game needs the result to finish leaving the battle.
        /// </summary>
        public async void FinishAndLeaveCombat() {
            TransitionBase transition = await TransitionManager.StartTransition(Transition.FadeInOutBlack);

            // finish and distribute awards

            foreach (Item itemReference in battle.loot?.GetAllItemReferences() ?? new List<Item>()) {
                if (itemReference is Purse) {
                    itemReference.Use();
                    continue;
                }

                Game.Instance.player.inventory.Add(itemReference, true);
            }

            HealthComponent healthComponent = battle.Player.Get<HealthComponent>();
            Game.Instance.player.HP = healthComponent.hp;

            await battle.TransferContextsOutOfBattle();
            WindowGameHUDBattle.Dispose();
            combatLogUI.Clear();
            selectedInstance = null;

            BattleOverRecord battleOverRecord = battle.GetBattleOverRecord();

            Dispose();

            await Game.Instance.FinishLeaveBattle(battleOverRecord.battleResult);
            MasterAudioObjectController.PlayMusicFromSnapshot();
            await transition.TransitionOut();

            // Delayed stat gains are applied only after the transition back has finished.
            Game.Instance.player.statExp.ApplyDelayedGains();

            // Killing "Rival Mage" updates legacy stats only when at least one rival legacy
            // exists.
            bool wasRivalKilled = battle.kills.Any(kill => kill.name == "Rival Mage");

            if (wasRivalKilled && RivalLegacyManager.GetAllRivalLegacies().Count > 0) {
                RivalLegacyManager.UpdateLegacyStats(Game.Instance.Now);
                WindowLegacyNotificationPopup.Create();
            }
        }

        /// <summary>
        /// Does nothing when no battle exists. It is called both before a new launch and when
        /// leaving combat.
        /// </summary>
        public static void Dispose() {
            if (battle == null) {
                return;
            }
            battle.Dispose();
            GraphicBattleObjectManager.DisposeInstances();
            BattleObjectManager.DisposeInstances();
            EnemyAbilityManager.DisposeInstances();
        }

        /// <summary>
        /// Clears the log, the selection and old graphics before building a grid of the battle's
        /// dimensions. The background is chosen by whether the sun is up. The player is added
        /// first, then enemies, then props, one at a time, and the HUD last.
        /// </summary>
        public async Task DisplayBattleStart() {
            Vector2Int gridDimensions = battle.grid.gridDimensions;

            combatLogUI.Clear();
            selectedInstance = null;
            GraphicBattleObjectManager.DisposeInstances();

            uiGridController.Initialize(gridDimensions.x, gridDimensions.y, 1);
            bool isDaytime = Game.Instance.Now.IsSunUp();
            SetBackgroundImage(isDaytime ? battle.terrain.backgroundImage : battle.terrain.backgroundNightImage);
            SetFarBackgroundImage(isDaytime ? battle.terrain.farBackgroundImage : battle.terrain.farBackgroundNightImage);

            await AddPlayer(battle.Player);
            foreach (BattleObject enemy in battle.Enemies) {
                await AddGridBattleObject(enemy);
            }

            foreach (BattleObject prop in battle.Props) {
                await AddGridBattleObject(prop);
            }

            WindowGameHUDBattle.Create(transform, Game.Instance, Game.Instance.player, battle.Player);
        }

        /// <summary>
        /// A null plan passes nulls through, so every setting falls back to its default.
        /// </summary>
        public async static Task LaunchBattle(BattlePlan plan = null) {
            await LaunchBattle(plan?.family, plan?.difficulty, plan?.terrain, plan?.patrol).DLogMultithreadedExceptions();
        }

        /// <summary>
        /// A missing family defaults to spiders and a missing terrain to default. Without a
        /// context, the game's owner context is used.
        /// </summary>
        public async static Task LaunchBattle(BattleFamily family, BattleDifficulty difficulty, BattleTerrain terrain, Patrol patrol, Context context = null) {
            SceneCombat combatScene = FindObjectOfType<SceneCombat>();

            DLogger.Assert(combatScene != null, () => "Could not find SceneCombat object in the scene. Have you made sure that you are calling this from the SceneCombat scene?");

            if (family == null) {
                family = BattleFamily.Create(BattleFamilies.GetTemplate("family_spiders"));
            }

            if (difficulty == null) {
                difficulty = BattleDifficulties.GetTemplate("easy");
            }

            if (terrain == null) {
                terrain = BattleTerrain.Create(BattleTerrains.GetTemplate("default"));
            }

            difficulty = BattleDifficulties.GetTemplate("easy");

            Game game = Game.Instance;

            if (context == null) {
                await combatScene.LaunchBattle(game.sceneSetup, family, difficulty, terrain, patrol, game.ownerContext).DLogMultithreadedExceptions();
            } else {
                await combatScene.LaunchBattle(game.sceneSetup, family, difficulty, terrain, patrol, context);
            }
        }
    }
}
