/*
 * Holds the one live game session: the player, the world, the managers and the lists the
 * simulation reads and writes, reached mostly through the static Instance. SetGameInstance swaps
 * that singleton, moving the messenger listeners to the new instance and building a fresh root
 * context. PassMinutes advances the clock in steps that end on hour boundaries, runs the hour,
 * day, week, month and year handlers as each boundary is crossed, then runs the once-per-call work
 * (buffs, patrols, quests, UI). Travel runs TravelTo, then TravelToFinished, then a HUD scene
 * change whose completion fires OnTravelFinished. OnInitialLoad sets hasGameStarted, which
 * releases the actions queued by RunNowOrOnceGameHasLoaded. Saving goes through CreateDataRow and
 * the nested DataRow; loading goes through DataRow.Extract and then FillReference.
 */
using DG.Tweening;
using Defiance;
using Defiance.SaveSystem;
using Archmage.Legacy;
using Newtonsoft.Json;
using QFSW.QC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage
{
    /// <summary>
    /// Registers the console commands this class exposes with the QFSW quantum console under the
    /// "Game." prefix.
    /// </summary>
    [CommandPrefix("Game.")]
    public class Game : Defiance.SaveSystem.ISaveable
    {
        #region References
        /// <summary>
        /// Only SetGameInstance assigns the instance, and ClearOldDataAndCaches resets it to null.
        /// Many methods below read Instance rather than this, so they assume this object is the
        /// registered one.
        /// </summary>
        public static Game Instance { get; private set; }
        /// <summary>
        /// PassMinutes raises this event last among its time notifications, passing a copy of the
        /// current world date.
        /// </summary>
        public event Action<WorldDate> DateTimeUpdate;
        public Quest characterCreationQuest;
        public Archmage.DataStructure.Context ownerContext;

        /// <summary>
        /// Hands out ids from gameInstanceIdGetter. That counter is saved into and restored from
        /// DataRow, so ids keep counting up across a save and load.
        /// </summary>
        public ulong GetNextId()
        {
            return gameInstanceIdGetter.GetNextId();
        }
        /// <summary>
        /// Gets the NPC that the player is currently in conversation with.
        /// </summary>
        public Character CurrentNPC { get; private set; }
        /// <summary>
        /// Gets the NPC's emotion at the time that they were set to CurrentNPC.
        /// </summary>
        public Bard.Shared.Emotion CurrentNPCLastEmotion { get; private set; }
        /// <summary>
        /// Init and OnInitialLoad reset this at the start of a session. It is copied into the save
        /// row as an object, not as an id.
        /// </summary>
        public MeasureCumulativePlayTime measureCumulativePlayTime;

        #endregion

        #region All Known Spells, Recipes, etc
        /// <summary>
        /// Init sets this to the opposite of Constants.DevMode. A loaded game takes the value from
        /// its save row.
        /// </summary>
        public bool devNote = false;
        public Player player;
        public Ledger ledger;
        public World world;
        /// <summary>
        /// CreateDataRow zips this text and encodes it as base64. Extract decodes it back into a
        /// new StringBuilder. DumpState appends it to its output file.
        /// </summary>
        public System.Text.StringBuilder logCopy;
        public DateTime worldCreationTime;
        public KnowledgeManager knowledgeManager;
        public LetterManager letterManager;
        public PassiveReadingList passiveReadingList;
        public InputType inputType;
        /// <summary>
        /// GeneratePlayer sets this to the new player.
        /// </summary>
        public Character relativeCharacter;
        /// <summary>
        /// ScheduleEvent appends here. ProcessScheduledEvents runs at each new game hour, fires the
        /// entries whose IsReady is true and removes them.
        /// </summary>
        public List<Schedulable> upcomingEvents = new List<Schedulable>();
        /// <summary>
        /// Permanent lore level for each enemy type. The getters below insert a 0 entry the first
        /// time a type is read.
        /// </summary>
        public Dictionary<EnemyType, int> loreLevels = new Dictionary<EnemyType, int>();
        /// <summary>
        /// Temporary lore bonus for each enemy type. GetTotalLoreLevel adds it to the permanent
        /// level.
        /// </summary>
        public Dictionary<EnemyType, int> tempLoreLevels = new Dictionary<EnemyType, int>();
        public List<Character> trackedCharacters = new List<Character>();
        /// <summary>
        /// Pool searched by GetHerosInArea when an NPC patrol needs a hero.
        /// </summary>
        public List<Character> heros = new List<Character>();
        public List<Prisoner> recentPrisoners = new List<Prisoner>();
        public List<GreatPerson> historicalCharacters = new List<GreatPerson>();
        public List<SimEvent> history = new List<SimEvent>();
        public QuestSourceList worldQuestSources = new QuestSourceList();
        public string playerNotes;
        public QuestSystem questSystem;
        public SubjectKnowledgeManager subjectKnowledgeManager = new SubjectKnowledgeManager();
        public string folderName = "Archmage";
        public List<string> quickfireActions;
        public SceneSetup gameStateJustBeforeGameOver;
        /// <summary>
        /// Starts as null. The PlayerBuildableBuildings getter fills it once from
        /// GetBuildableBuildingsList.
        /// </summary>
        public List<Building> playerBuildableBuildings;

        /// <summary>
        /// Counts hex moves started through GUIMoveToLocation. From the third move on, each move
        /// asks for the HexMapEnterHex tutorial, which CheckTutorial shows only once. The save row
        /// does not store this field, so it starts at 0 on load.
        /// </summary>
        private int totalHexesTravelled;
        /// <summary>
        /// While true, GUIMoveToLocation ignores clicks instead of starting a new move.
        /// </summary>
        public bool areMapInstancesMoving = false;
        public List<Patrol> patrols = new List<Patrol>();
        public List<Character> npcPatrols = new List<Character>();
        /// <summary>
        /// Mirrors patrols plus npcPatrols. The AddPatrol and RemovePatrol overloads change both
        /// lists together, so culling sees every registered patrol.
        /// </summary>
        public List<ICullable> cullables = new List<ICullable>();
        /// <summary>
        /// Game time of the last ProcessPatrols run. Null means patrols have never been processed.
        /// </summary>
        public WorldDate lastPatrolProcessing;
        private ConcurrentId gameInstanceIdGetter = new ConcurrentId();

        /// <summary>
        /// GeneratePlayer picks the hometown only from towns that pass every filter in this list.
        /// </summary>
        private List<Func<Town, bool>> startingTownFilters = new List<Func<Town, bool>> { StartingTownLocator.LargeEnoughIsland };

        /// <summary>
        /// A key mapped to false means the tutorial was checked but not shown yet. True means it
        /// has been shown.
        /// </summary>
        public Dictionary<Tutorial, bool> tutorialsSeen = new Dictionary<Tutorial, bool>();

        public List<NotificationSetting> notificationSettings = new List<NotificationSetting>();
        #endregion

        #region Game State - Character Creation, Trade, etc
        public Facts facts = new Facts();
        /// <summary>
        /// Init overrides this default with the opposite of Constants.DevMode. A loaded game
        /// restores the saved value.
        /// </summary>
        public bool characterCreation = true;
        public bool tutorialStepComplete = false;
        public bool worldGenerating = false;
        public List<int> usedEncounters = new List<int>();
        /// <summary>
        /// UpdateSceneSetup changes this value and also dispatches the scene-change event. Many
        /// checks in this class branch on it.
        /// </summary>
        public SceneSetup sceneSetup = SceneSetup.InsideTown;
        public CombatController combatController;
        public GameOverReason gameOverReason = GameOverReason.None;
        public bool hasGameStarted = false;
        /// <summary>
        /// Set at the start of TravelTo and cleared by ResetTravelState. While it is set, a second
        /// TravelTo call is logged and dropped.
        /// </summary>
        public bool traveling;

        public ScreenFadeManager screenFadeManager = new ScreenFadeManager();
        public List<Notification> notifications = new List<Notification>();
        #endregion

        #region Game State - Hex Map
        /// <summary>
        /// Base sight radius in hexes, used only when none of the night or terrain rules in
        /// MaxPlayerVisibility apply.
        /// </summary>
        private int maxPlayerVisibility = 2;
        /// <summary>
        /// BoatMovement sets this during a hex move. TravelTo uses it for that one movement
        /// broadcast and then clears it.
        /// </summary>
        private SoundMovement soundMovementOverride;
        /// <summary>
        /// Locations waiting for newcomer processing. OnPatrolsMoved processes each one after
        /// patrols move, then empties the list.
        /// </summary>
        public List<Location> dirtiedLocations = new List<Location>();
        /// <summary>
        /// Sight radius in hexes. Night is checked first, so a mountain at night gives 1. By day a
        /// mountain gives 4, a hill gives 3, and anything else gives the stored base (2 unless
        /// set).
        /// </summary>
        public int MaxPlayerVisibility
        {
            get
            {
                //hardcoded rules:
                if (Now != null && Now.isNight())
                    { return 1; }
                // Terrain rules need a current location; without one the base value is returned.
                // The player itself must not be null here.
                if (player.currentLocation != null)
                {
                    // Mountain is tested before Hill, so a hex with both features gives 4.
                    if (player.currentLocation.features.Contains(EnvironmentFeatures.Mountain))
                        { return 4; }
                    if (player.currentLocation.features.Contains(EnvironmentFeatures.Hill))
                        { return 3; }
                }
                return maxPlayerVisibility;
            }

            // The setter changes only the base. The night and terrain rules in the getter still
            // take precedence.
            set
            {
                maxPlayerVisibility = value;
            }
        }
        #endregion

        #region Game State - Notifications

        /// <summary>
        /// This list contains the currently active notices
        /// </summary>
        public List<string> activeNotices = new List<string>();

        /// <summary>
        /// This flag informs inventory based UI to load new information from items
        /// It should be set true after an item in an inventory changes; deletion, adding, or property change.
        /// </summary>
        public bool updateInventoryUI = true;

        /// <summary>
        /// This flag informs world UI to load new location icons
        /// It should be set true when new main inventories are added or changed.
        /// </summary>
        public bool updateWorldIcons = true;

        #endregion

        #region Sound
        /// <summary>
        /// This object is used to manage sounds that should only play once a particular event has passed.
        /// </summary>
        public SoundEffectQueue soundsWorthWaitingFor = new SoundEffectQueue();
        #endregion

        /// <summary>
        /// Gathers every inventory the player can reach from the current scene. Creature packs come
        /// first, then the dungeon card or the ground, then ruins, then the player's mage tower.
        /// </summary>
        public List<Inventory> GetAccessibleInventories()
        {
            var inventories = new List<Inventory>();
            // Draft-creature inventories are offered only outside buildings and outside dungeons.
            // Creatures without an inventory are skipped.
            if (sceneSetup != SceneSetup.InsideBuilding && !player.IsInDungeon())
            {
                foreach (var creature in player.GetCreatures())
                    { if (creature.inventory != null) inventories.Add(creature.inventory); }
            }

            // In battle only the creature inventories, if any, are returned. Ground, ruins and
            // tower are never offered mid-fight.
            if (sceneSetup == SceneSetup.InsideBattle)
            {
                return inventories;
            }

            // In a dungeon the current card's inventory takes the place of the location's ground
            // inventory. A missing card or a card without an inventory adds nothing.
            if (Dungeons.CurrentDungeon != null)
            {
                if (Dungeons.CurrentDungeon.currentCard?.inventory != null)
                {
                    inventories.Add(Dungeons.CurrentDungeon.currentCard.inventory);
                }
            }
            else
            {
                inventories.Add(player.currentLocation.inventory);
                // The ground-inventory tutorial is held back during character creation and
                // encounters. CheckTutorial still shows it only once.
                if (!Game.Instance.characterCreation && Game.Instance.sceneSetup != SceneSetup.InsideEncounter)
                {
                    this.CheckTutorial(Tutorial.InventoryLocation);
                }
            }

            //add ruins inventory to list of AccessibleInventories if ruins exist here
            TownRuins ruins = player.currentLocation.GetRuinsAtLocation();
            // The ruins lookup uses the player's location in both branches above, so ruins are
            // offered in a dungeon too.
            if (ruins != null)
                { inventories.Add(ruins.inventory); }

            // Get inventory of the mage tower
            if (sceneSetup == SceneSetup.PlayerMageTower)
            {
                // Only in the player's mage-tower scene. A tower with no inventory is logged as
                // error 875 and skipped.
                var mageTower = Archmage.ChunkyMageTower.MageTowers.GetMageTower(player.currentLocation);
                if (mageTower.GetInventory() != null) {
                    inventories.Add(mageTower.GetInventory());
                } else {
                    DLogger.Error(875, "No inventory could be found for your mage-tower.", Defiance.ErrorSeverity.Unexpected, Defiance.ProcessTag.InventorySystem);
                }
            }

            return inventories;
        }

        /// <summary>
        /// Single inventory for the current spot. In a dungeon it is the current card's; otherwise
        /// it is the player location's. Error 12 is logged and null returned when neither yields
        /// one.
        /// </summary>
        public Inventory LocalInventory
        {
            get
            {
                Inventory inventory = null;
                if (Dungeons.CurrentDungeon != null)
                {
                    inventory = Dungeons.CurrentDungeon.currentCard.inventory;
                }
                else if (player.currentLocation != null)
                {
                    inventory = player.currentLocation.inventory;
                }


                if (inventory == null)
                { DLogger.Error(12, "No inventory found for the current location.", Defiance.ProcessTag.InventorySystem); }

                return inventory;
            }
        }

        /// <summary>
        /// Built from the world name, the player name and worldCreationTime in whole Unix seconds,
        /// joined by underscores. The creation time is saved and restored, so autosaves of one
        /// world keep landing in the same folder.
        /// </summary>
        public string AutoSaveFolderName
        {
            get
            {
                // Converting the DateTime to a DateTimeOffset applies the local offset to local or
                // unspecified times before the Unix seconds are taken.
                DateTimeOffset offset = this.worldCreationTime;
                return $"{world.name}_{player.name}_{offset.ToUnixTimeSeconds()}";
            }
        }

        /// <summary>
        /// Returns a new WorldDate each time, so callers can shift it (ProcessPatrols subtracts an
        /// hour) without moving the world clock. Returns null before a world or clock exists.
        /// </summary>
        public WorldDate Now
        {
            get { return world?.now == null ? null : new WorldDate(world.now); }
        }

        public WorldDate GameStart
        {
            get { return new WorldDate(StartWorldDate); }
        }

        /// <summary>
        /// Reads the singleton, so it reports the registered game's scene, not that of any other
        /// Game object.
        /// </summary>
        public static bool IsInCombat
        {
            get
            {
                return Instance.sceneSetup == SceneSetup.InsideBattle;
            }
        }

        /// <summary>
        /// One draft animal plus one per full 10 points of Handle Animal. The stat is truncated
        /// before dividing: 27.9 becomes 27, 27 / 10 is 2, so the result is 3.
        /// </summary>
        public int DraftAnimalMax
        {
            get
            {
                return 1 + ((int)player.GetTotalStatValue(Stat.HandleAnimal) / 10);
            }
        }

        /// <summary>
        /// Static and emptied by ResetTravelState after every finished or failed trip, so each
        /// subscription fires for at most one trip.
        /// </summary>
        public static event Action OnTravelFinished;

        /// <summary>
        /// False when the HUD or its dungeon map object is missing. Otherwise it reports whether
        /// the map object is active in the hierarchy.
        /// </summary>
        public bool IsDungeonMapShowing
        {
            get
            {
                if (HUDController.Instance == null)
                    { return false; }

                if (HUDController.Instance.DungeonMapGo == null)
                    { return false; }

                return HUDController.Instance.DungeonMapGo.activeInHierarchy;
            }
        }

        #region Contructor
        /// <summary>
        /// Create a new world model
        /// </summary>
        public Game()
        {

        }

        /// <summary>
        /// Registering an instance stops the old listeners, stores the new instance, starts its
        /// listeners, and then builds a new root context that holds the game.
        /// InitializeContextChain later links the player, characters and towns under that context.
        /// </summary>
        public static void SetGameInstance(Game game)
        {
            // Passing the instance that is already registered logs error 910 and changes nothing:
            // listeners, context and Instance stay as they are.
            if (Instance == game)
            {
                DLogger.Error(910, $"Tried to set the same Game instance to the Singleton more than once.");
                return;
            }

            // The earlier instance ends here, so its listeners stop before the new one's start.
            Instance?.StopListeners();
            Instance = game;
            Instance.StartListeners();
            game.ownerContext = new Archmage.DataStructure.Context(null, "Game");
            // Blocks on the asynchronous Set so the context holds the game before SetGameInstance
            // returns.
            game.ownerContext.Set<ValueFunctionMyGame>(game).Wait();
        }

        /// <summary>
        /// Links the player (if any), then every NPC, then every town to ownerContext, one at a
        /// time. Towns are read from Game.Instance.world, so this must run on the registered
        /// instance.
        /// </summary>
        private async Task InitializeContextChain()
        {
            if(this.player != null)
                await player.InitializeContextChain(ownerContext);

            foreach(var character in NPCs.Characters.GetAllCharacters())
                await character.InitializeContextChain(ownerContext);

            foreach(var town in Game.Instance.world.towns)
                await town.InitializeContextChain(ownerContext);
        }

        /// <summary>
        /// Each listener added here has a matching removal in StopListeners. A subscription added
        /// to one method needs the matching line in the other, or it outlives its game.
        /// </summary>
        private void StartListeners()
        {
            Messenger<Race>.AddListener(Events.MonsterRaceEradicated, OnMonsterRaceEradicated);
            Messenger<int, int>.AddListener(Events.MonsterLairDestroyed, OnMonsterLairDestroyed);
            Messenger<MageTowerPropertyPurchasedPayload>.AddListener(Events.MageTowerPropertyPurchased, OnMageTowerPropertyPurchased);
            Messenger<Character>.AddListener(Events.DefeatRivalInDuel, OnDefeatRivalInDuel);
        }

        private void StopListeners()
        {
            Messenger<Race>.RemoveListener(Events.MonsterRaceEradicated, OnMonsterRaceEradicated);
            Messenger<int, int>.RemoveListener(Events.MonsterLairDestroyed, OnMonsterLairDestroyed);
            Messenger<MageTowerPropertyPurchasedPayload>.RemoveListener(Events.MageTowerPropertyPurchased, OnMageTowerPropertyPurchased);
            Messenger<Character>.RemoveListener(Events.DefeatRivalInDuel, OnDefeatRivalInDuel);
        }

        /// <summary>
        /// Each handler below turns a messenger event into a legacy activity, named by a template
        /// string and carrying the event's ids as integers.
        /// </summary>
        private void OnMonsterRaceEradicated(Race race)
        {
            AddLegacyActivityToPlayer("EradicateMonsterRace", new List<int>() { (int)race.type });
        }

        private void OnMonsterLairDestroyed(int lairID, int raceId)
        {
            AddLegacyActivityToPlayer("ClearMonsterLair", new List<int>() { lairID, raceId });
        }

        private void OnMageTowerPropertyPurchased(MageTowerPropertyPurchasedPayload payload)
        {
            AddLegacyActivityToPlayer("PurchaseMageTowerProperty", new List<int>() { payload.purchasedFrom.characterId });
        }

        private void OnDefeatRivalInDuel(Character character)
        {
            AddLegacyActivityToPlayer("DefeatRivalInDuel", new List<int>() { character.characterId });
        }

        /// <summary>
        /// Records the activity on the player's legacy, stamped with the current game time of the
        /// registered instance.
        /// </summary>
        public static void AddLegacyActivityToPlayer(string templateGuid, List<int> values)
        {
            Archmage.Legacy.LegacyManager.GetPlayerLegacy().AddLegacyActivity(templateGuid, values, Game.Instance.Now);
        }
        #endregion

        #region Loading
        /// <summary>
        /// Initialize this instance (should only call this once).
        /// </summary>
        public void Init()
        {
            // Dev mode skips character creation and leaves devNote off; normal play starts in
            // character creation with devNote on.
            if (Constants.DevMode)
            {
                characterCreation = false;
                devNote = false;
            }
            else
            {
                characterCreation = true;
                devNote = true;
            }

            // Taken once per new world. It becomes part of AutoSaveFolderName and is saved with
            // the game.
            worldCreationTime = DateTime.Now;

            ledger = new Ledger();
            knowledgeManager = new KnowledgeManager();
            letterManager = new LetterManager();
            passiveReadingList = new PassiveReadingList();
            measureCumulativePlayTime = new MeasureCumulativePlayTime();

            // Starts the play-time measurement for this session right after the object is created.
            measureCumulativePlayTime.ResetTimeAtStartOfGameSession();

            ResetTutorials();
        }
        #endregion

        #region World Setup
        /// <summary>
        /// Builds new prototype instances of the buildings the player may construct.
        /// GetValidBuildings hands out clones, so these prototypes are not given to callers.
        /// </summary>
        private List<Building> GetBuildableBuildingsList()
        {
            return new List<Building> {
                new Alchemist(),
                new Armorer(),
                new Blacksmith(),
                new Brewer(),
                new Carpenter(),
                new Distiller(),
                new GlassMakersWorkshop(),
                new GrainField(),
                new Herbalist(),
                new LoggingCamp(),
                new Mine(),
                new Papermaker(),
                new Pasture(),
                new Quarry(),
                new Tailor(),
                new Weaponsmith(),
                new Weaver(),
                new Winery()
            };
        }


        #endregion

        public static void ClearOldDataAndCaches()
        {
            // Dropping the instance lets SetGameInstance accept a new game, including a new
            // instance that equals the old one. The dropped instance's listeners stop with it.
            Game.Instance?.StopListeners();
            Game.Instance = null;
            Facts.ResetFactsData();
            // Building.random is cleared here. InitializeGlobalRNGs creates it again for the next
            // game.
            Building.random = null;
            EnvironmentController.Clean();
            // Releases what the save loader holds, so a later load starts without leftovers from
            // this session.
            GameSaveSystems.GameLoader.DisposeAll();
        }

        /// <summary>
        /// Draws two seeds from startingRNG in a fixed order, the first for Facts and the second
        /// for Building. Swapping these lines would change both generators for a given starting
        /// seed.
        /// </summary>
        public static void InitializeGlobalRNGs(System.Random startingRNG)
        {
            Facts.random = utility.NewRandom(startingRNG.Next());
            Building.random = utility.NewRandom(startingRNG.Next());
        }

        public static bool Exists
        {
            get { return Instance != null; }
        }

        /// <summary>
        /// Clearing the map makes every tutorial count as unseen, so each one shows again on its
        /// next check.
        /// </summary>
        public void ResetTutorials()
        {
            tutorialsSeen.Clear();
        }

        /// <summary>
        /// Will display a pop-up tutorial the first time its called.
        /// </summary>
        /// <param name="tutorial"></param>
        /// <param name="forceRun"></param>
        public void CheckTutorial(Tutorial tutorial, bool forceRun = false)
        {
            if (ApplicationMaster.isLoading)
            #region Documentation 
            // Don't trigger tutorial events while loading
            #endregion
            { return; }

            // Records first contact as unseen, so the indexer reads below find the key.
            if (!tutorialsSeen.ContainsKey(tutorial)) 
            { tutorialsSeen[tutorial] = false; }
            // forceRun skips both the settings toggle and the already-seen test. A normal call
            // returns when tutorials are switched off or this one was shown before.
            if (!forceRun)
            {
                if (!ApplicationMaster.Instance.Settings.showTutorials) 
                { return; }
                if (!forceRun && tutorialsSeen[tutorial]) 
                { return; }
            }

            // The tutorial is marked seen before its chain is queued. A tutorial with no case
            // below is still marked seen but queues nothing.
            tutorialsSeen[tutorial] = true;

            // Each case queues a chain of ActionTutorial cards on the global timeline. Cases whose
            // text includes world.name read it when the chain is built, so a world must exist.
            switch (tutorial)
            {
                case Tutorial.Start:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("1/3 Start", "You are standing outside of a town.  You have to choose to enter a town when you are close to it.", -1200, 0),
                                new ActionTutorial("2/3 Log", "This is the log of important events that have happened to you.  You may click to expand and see more.", 382, -500),
                                new ActionTutorial("3/3 Tutorials", "These tutorials can be turned on/off in the Game Menu found by pressing ESC.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;

                case Tutorial.Town:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("1/3 Towns", "Every town in " + world.name + " is unique.  It's buildings are based on geography, access to resources, citizen skills, and leadership choices made by the Lord Mayor over time.  You travel in town by selecting a building.", -1200, 0),
                                new ActionTutorial("2/3 Towns", "Some towns have walls.  If so, you may only enter/exit through the gate when it is open and by paying a gate fee.  Towns without walls allow you to come and go as you please.  Obey their laws when inside a town (no theft, murder, or magic) or your wanted status will increase and could lead to imprisonment.", -1200, 0),
                                new ActionTutorial("3/3 Towns", "The Inn is a great place to recover stamina, fill your belly when you are hungry, and meet many townsfolk from near and far. Or feel free to explore the rest of the town.", -823, 100)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.HexMap:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("1/3 The Hex Map", "This is where you can travel the world. Each hex is a separate location that could contain resources, monster tracks, a town, a dungeon, or other secrets.", -0, 0),
                                new ActionTutorial("2/3 The Hex Map", "Move around the map by clicking on the hexes. Traveling to a new location will take you time. If a place is particularly hot or cold, it may also cost you Stamina.", -0, 0),
                                new ActionTutorial("3/3 The Hex Map", "Be wary: you will come across unfriendly patrols in your travels. If you cross paths, you'll have the option to fight, flee, or even follow them back to their lair.", -0,0),
                                new ActionTutorial("4/4 The Hex Map", "Each hex on this map represents 1 mile of travel, which is important to know when asking for directions from other characters.",-0, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.HexMapEnterHex:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Exploring a Location", "To explore the location you're currently standing on, click on it again. This will let you enter towns, search for resources, and more.", -0, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Quest1:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Quests", "As time passes, people will encounter problems in the world.  You can solve these problems by accepting it as a quest.  This person has a problem.  Once accepted, you only have a limited amount of time to complete the quest before they get frustrated and give up on you.", -537, 103)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Quest2:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("1/3 Quest Log", "Active quests are shown in the Quest Log.  Select the button here.", -5, -564),
                                new ActionTutorial("2/3 Finding People", "Some quests will involve finding a certain person. There are several ways to do this: looking for their home by last name in their hometown, or by requesting someone in the town tell you where they are. They will answer based on how well they know the person.", -1200, 0),
                                new ActionTutorial("3/3 Finding People", "People follow realistic schedules, so if they have a job as a fieldworker they won't be at home, but you can find them in the fields around the town.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Time:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Time Matters", "This is the calendar.  Time passes with every choice you make. The world will simulate as time passes.  Children will be born, people will die of natural causes, monster lairs will multiply, seasons will pass.  You will eventually die of old age.  Every decision matters.", -169, -537)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.HP:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Health", "Health represents life.  If it reaches 0 you die.  Restore your Health by visiting a healer located in towns or by sleeping.", -851, -488)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Stamina:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Stamina", "Actions, like exploring, studying, casting magic outside of combat, etc cost Stamina making you tired.  If it reaches 0 you are at risk for a heart attack and may likely die.", -851, -488)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.StaminaRestore:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Restoring Stamina", "Restore Stamina by sleeping.  You can sleep in town inns or by using a campsite.  When you build a Mage Tower, you can also sleep in your tower.", -851, -488)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Gold:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Gold", "The money of "+world.name+" is gold coins.  At first just having enough money to eat will be hard.  There are many ways to earn coin: quests, harvesting and selling resources, trade, looting dungeons, gambling, even performing in Inns.", 254, -555)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Building:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Interacting 1/3", "This is the person who manages this building. Each person in "+world.name+" is unique with their own look, age, skills, goals, family, and emotions. They have a life they live outside of interacting with you.", -337, 83),
                                new ActionTutorial("Interacting 2/3", "You can conduct business with them or build your relationship with them through the Talk menu.", -356, -119),
                                new ActionTutorial("Interacting 3/3", "People remember what you say and how you treat them. Your relationship with this person is tracked with this bar.", -407, 94)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.OutsideTown:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Travel the World", "When ready to leave the town, select Leave or access the map up here.  For towns with walls, you first must leave the town THEN you can travel with the map.", 891, 442)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Combat:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Combat 1/7", "The goal of combat is to survive; this is a permadeath game, if you die you must start over.  You are weak, but your spells are strong. If enemies hit you, you may possibly break bones or lose the use of limbs.", -1200, 0),
                                new ActionTutorial("Action Points (AP) 2/7", "Each combat round you gain Action Points (AP) to spend. These are blue blocks in the bottom corner of your display. Spells vary in the number of action points they cost to perform.", -664, -487),
                                new ActionTutorial("Ara 3/7", "Each combat round you gain Ara to spend in the same way you gain Action Points. They sit above the Action Points. Spells take various amounts of Ara to cast.", -664, -430),
                                new ActionTutorial("To Cast a Spell 4/7", "1.Click it on the right\n2.Click a location on the Combat Grid to cast the spell.", 929, 96),
                                new ActionTutorial("Protection 5/7", "Armor and equipment can provide extra protection to help you in battle. You will only take damage once your Protection is depleted. Protection provided by your gear resets at the start of every combat encounter.",-840, -430),
                                new ActionTutorial("Weapon 6/7", "You can also attack with a weapon.  If you have no weapon, you can attack with your fists.  Weapon attacks cost AP but no Ara. Weapons vary in their range and effectiveness.", 916, 332),
                                new ActionTutorial("Other Actions 7/7", "Finally, you have two other actions: Pass and Run.  Passing will end your turn but save your Action Points and Ara for a later turn.  Run allows you to escape battles that are too hard.", 916, 258)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.SpellPowerSlider:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Spell Power Slider", "You have unlocked the spell power slider! Use it to determine the effort to put into the spell.\nMore effort = more effect, but at higher Ara costs.", -134, 342)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Dungeon:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Dungeon 1/8", "The Minimap shows your current location in the center, and explored locations around you.", 908, 448),
                                new ActionTutorial("Map 2/8", "Pressing M or TAB brings up a larger map with everything that you've explored so far.", 908, 448),
                                new ActionTutorial("Interaction 3/8", "Click on objects to interact with them. Anything that is interactable will highlight in yellow when you hover over it. But watch out for traps! Traps are extremely dangerous.", 0, 0),
                                new ActionTutorial("Looking Around 4/8", "Wherever you are, you always face North.\n\nClick and drag to look around the room, potentially uncovering doors or bookshelves hidden from view.", 0, 0),
                                new ActionTutorial("Spells 5/8", "Spells help you overcome challenges like climbing or swimming. ", 911, 165),
                                new ActionTutorial("To Cast a Spell 6/8", "1.Click it on the right\n2.Use the slider to determine the effort put into the spell. More effort = more effect, but at much higher Stamina cost.\n3.Click cast button", 911, 165),
                                new ActionTutorial("Detecting Traps 7/8", "The spell Arcane Insight will tell you if there are traps. Cast it and anything in the room which is trapped, will highlight red.", 911, 165),
                                new ActionTutorial("Light 8/8", "You are underground and require light to explore. Use a torch from inventory or cast light now. ", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.DungeonDoor:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Dungeon Doors 1/2", "Click on doors to navigate throughout the dungeon. You can also use the arrow keys or WASD.", -0, 0),
                                new ActionTutorial("Dungeon Doors 2/3", "Entering a room could be dangerous! You could encounter a patrol of monsters.", -0, 0),
                                new ActionTutorial("Dungeon Doors 3/3", "If the wall behind you has a door on it, a button will appear at the bottom of your screen to allow you to go in that direction.", -0, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.LockedDungeonDoor:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Blocked Doors 1/3", "Some doors may require you to find a key, use a lever, or brute force to get through.", -0, 0),
                                new ActionTutorial("Blocked Doors 2/3", "Keys and levers can be found throughout the dungeon, but only the key or lever of the corresponding color will be able to open a particular door.", -0, 0),
                                new ActionTutorial("Blocked Doors 3/3", "If all else fails, you can bash down a door, but beware, the loud noise might draw the attention of nearby guards.", -0, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.DungeonHover:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Highlighting 1/4", "Only interactable objects will highlight when you move the cursor over them.", -0,-0),
                                new ActionTutorial("Yellow 2/4", "Interactable or searchable objects highlight in yellow. Doors, treasure chests, levers, etc. Be careful, however, since there is a chance that they are trapped.", -0, -0),
                                new ActionTutorial("Red 3/4", "Objects outlined in red are trapped objects that will present you an opportunity to disarm them first. You will automatically detect simple traps and can detect more elusive ones by casting Arcane Insight.", -0, -0),
                                new ActionTutorial("Blue 4/4", "Blue highlighted objects are never trapped and provide points of interest.", -0, -0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Study:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Study Books to Gain Power", "Books can be studied in a library at your mage tower. When you complete the book, you gain the book's benefits.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.StudySleep:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Studying Becomes Harder", "The more you study without a sleep break, the harder it becomes.  Sleep to reset mental exhaustion and study at maximum efficiency.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Treasury:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Gold and your Treasury 1/2", "Your wealth is kept in two places: 1) What you carry with you 2) The treasury in your home.\nCarried gold is spending money while you travel. Be wary, it is vulnerable to loss by thievery.", -1200, 0),
                                new ActionTutorial("Gold and your Treasury 2/2", "Gold in your treasury pays automatic expenses like taxes while you are away! If on the 1st of the month your treasury doesn't contain enough money to cover expenses you will be imprisoned as a debtor(which, for now, ends the game).", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Wilderness:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("The Wilderness 1/2", "Each hex may contain special resources or interactions depending on what features are hidden within.  Explored represents your familiarity with the area.  Exploration allows you to discover what is contained with the goal of beating your previous score.  If there is anything that can be discovered, a 'Resource?' entry will be listed with an exploration skill check number to reveal it.", 110, 371),
                                new ActionTutorial("Resources 2/2", "Resources can be harvested provided you have the right tool.  Fish requires a fishing rod, metal requires a pick axe.  Harvesting usually involves a skill check, takes time, stamina, and may risk breaking your tool. Organic resources (trees, fish, herbs) grow back over time.", 110, 371)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Tracks:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Tracks", "There are monster tracks here.  Tracks are left by monsters as they wander the world.  The higher the density the more frequently the monster passes here and therefore is easier to follow to their lair. You only get one chance to read tracks.  If you fail you'll have to wait until the monster lays more tracks.  Tracks erode over time and are destroyed by weather.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.NoOneHome:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("No One Home", "People follow a schedule based on their job (or lack thereof).  Some people have to be at work at dawn, others work late into the night.  Most people are home in the evening, unless they have gone out for entertainment.  You can usually find people during the night at home sleeping, but they don't like being woken up.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Marketplace:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Merchant 1/4", "The marketplace is a special building that houses the Merchant.  The Merchant unifies all the buying and selling of goods and common items within a town: a weaponsmith sells his common weapons to the merchant, but keeps the good stuff for his store.", -1200, 0),
                                new ActionTutorial("Prices 2/4", "The merchant bases their prices on supply and demand.  A town that grows grain will likely sell it for less than a town that doesn't.  You can sell anything to a merchant, but if they don't want it they will give you only a small % of the value.", -1200, 0),
                                new ActionTutorial("Trade Routes 3/4", "Merchants employ traders who travel from town to town buying what this town needs and selling what it has excess of. You can see these traders move on the map. They are usually the first to encounter monsters, which shuts down the trade routes.", -1200, 0),
                                new ActionTutorial("Deals 4/4", "Buying and selling with the merchant revolves around 'The Deal', an agreed upon item and quantity which can then be haggled over.  The deal is completed when both sides agree.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Inventory:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Inventory", "Your personal inventory is limited by how much you can carry (determined by strength). To carry more, purchase a draft animal from the marketplace. If you build a Mage Tower, you can store more items there.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.InventoryGround:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Ground Inventory", "When there is something on the ground this inventory tab will appear. You can swap items between it and your personal inventory.", 821, 345)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.Hunger:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Hunger", "As time passes you will become hungry. If you have food, you will automatically eat it. If not, you will become hungry. Eventually hunger leads to starvation: you lose health until you die. You need to eat a good meal about once a week.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
                case Tutorial.AutoEat:
                    Sequencer.AddChain(
                        new Chain
                        {
                            actions =
                            {
                                new ActionTutorial("Auto Eating", "When you become hungry, you will automatically eat some food from your inventory. Trail Rations are prioritized, but if you have none the food that will expire soonest and is overall best will be picked. Note that expired food, while it can be eaten, will not be auto eaten. Trail rations are a good cheap solution for traveling a long distances.", -1200, 0)
                            }
                        },
                        TimelineType.Global
                    );
                    break;
            }
        }

        /// <summary>
        /// Shows a one-off tutorial card directly through the messenger, with an empty second field
        /// and two positions built from (x, y) and (fx, fy) with z set to 0. It neither reads nor
        /// updates tutorialsSeen.
        /// </summary>
        public void ShowTutorial(string title, string message, int x, int y, int fx, int fy)
        {
            Messenger<EventCardData, Vector3, Vector3>.Broadcast(Events.CreateTutorialCard, new EventCardData(title, string.Empty, message, EventCardAction.None), new Vector3(x, y, 0), new Vector3(fx, fy, 0));
        }

        public void InitializeCaches()
        {
            // Rebuilds the world's lookup dictionaries. FinalNewGameSetup calls this right after
            // registering the instance and before anything searches the world.
            world.RefillDictionaries();
        }

        public Queue<Action> actionsToRunOnceGameHasFinishedLoading = new Queue<Action>();

        /// <summary>
        /// Null actions are logged and dropped. Before hasGameStarted is true the action waits in a
        /// first-in-first-out queue; after that it runs at once on the caller's thread.
        /// </summary>
        public void RunNowOrOnceGameHasLoaded(Action action)
        {
            if (action == null) { Debug.Log("Trying to run/enqueue a null action."); return; }
            if (hasGameStarted == false) { this.actionsToRunOnceGameHasFinishedLoading.Enqueue(action); }
            else { action(); }
        }

        /// <summary>
        /// The loop checks the queue again after each action. An action that queues another through
        /// RunNowOrOnceGameHasLoaded (still queued, since hasGameStarted is set only later) gets
        /// its follow-up run in this same pass.
        /// </summary>
        public void RunQueuedActionsNowThatGameHasLoaded()
        {
            while (this.actionsToRunOnceGameHasFinishedLoading.Any())
            {
                this.actionsToRunOnceGameHasFinishedLoading.Dequeue().Invoke();
            }
        }

        /// <summary>
        /// Registers this game first, so the Game.Instance reads inside GeneratePlayer and the town
        /// setup reach this object. A saved game only refreshes weather. A new game builds the
        /// player, finishes towns, places the player, and seeds weather, stats and rivals. Both
        /// paths then link contexts and keywords.
        /// </summary>
        public void FinalNewGameSetup(bool isFromSaveFile)
        {
            if (isFromSaveFile) { Player.Log("Continuing saved game"); }
            else { Player.Log("Starting new game"); }

            SetGameInstance(this);

            InitializeCaches();

            // The simulation singleton is reset after the caches exist and before any town setup
            // or player placement runs.
            Simulation.ResetInstance();

            if (isFromSaveFile)
            {
                world.RefreshWeatherFront();
            }
            else
            {
                GeneratePlayer();

                foreach (Town town in world.towns)
                {
                    town.FinalSetup();
                }

                // Places the new player at the hometown location with the opening reason text and
                // the hex-exploration scene.
                player.currentLocation.CharacterVisit(utility.random, player, "Expelled from school.", SceneSetup.HexExploration, true);

                player.inventory.UpdateInventoryUI();

                // Weather and tracked stats are seeded from the starting time, so the first day
                // has values before any time passes.
                world.UpdateWeatherFront(Now);

                UpdateTrackedStats(Now);

                Archmage.Legacy.RivalLegacyManager.Initialize(Now);
                // Rival legacies are always initialised first and then disabled when the player's
                // settings turn rivals off.
                if (ApplicationMaster.Instance.Settings.disableRivals)
                {
                    Archmage.Legacy.RivalLegacyManager.Disable();
                }
            }

            // Runs after GeneratePlayer on the new-game path, so the freshly created player is
            // linked under the game's context too.
            InitializeContextChain().Wait();
            SubjectKnowledgeManager.SetGameDefaultKeywords();

            CharacterSheet.state = CharacterSheet.MenuState.Core;
        }

        private void GeneratePlayer()
        {
            #region Player Character Setup
            // The player is created and initialised with the shared random generator, and
            // relativeCharacter points at it.
            player = new Player();
            player.Init(utility.random);
            relativeCharacter = player;

            player.AddChildhood(Game.Instance.Now);

            knowledgeManager.OnNewGame();

            #region New Player Character Initial Items
            // Starter chest armor and ring are built under the game's root context and added to
            // the player's inventory.
            Armor chest = Archmage.Armor.CreateArmor(utility.random, "ClothChestArmor_Rough", Game.Instance.ownerContext);
            Armor ring = Archmage.Armor.CreateArmor(utility.random, "Ring_Starter", Game.Instance.ownerContext);
            player.inventory.Add(chest, true);
            player.inventory.Add(ring, true);
            #endregion

            #endregion

            #region Player Location
            // Chooses at random among the towns that pass every starting-town filter (by default,
            // towns on a large enough island).
            Town hometown = utility.random.ChooseOne(world.towns.Where(x => StartingTownLocator.SatisfiesAllFilters(x, startingTownFilters)).ToList());

            // Have to visit stuff so the player can meet the mayor or whatever at the spawn place.
            player.Visit(hometown.GetTopLevelLocation());

            // The hometown is simulated with the player present right after the visit, before the
            // hometown is recorded and the area is adjusted.
            hometown.Simulate(utility.random, SimContext.PlayerIsHere);

            player.Hometown = hometown;
            // Order: clear skeleton lairs near the start, set up the starter quest buildings, then
            // make sure wood and metal can be gathered nearby.
            RemoveSkeletonLairsTooCloseToStarterTown(hometown);
            GenerateStarterQuests(hometown);
            EnsureResourcesAreAvailable(hometown);
            #endregion
        }

        /// <summary>
        /// Prepares eight hometown buildings as quest givers, then proposes the starter quest
        /// source to the town's quest source list.
        /// </summary>
        private void GenerateStarterQuests(Town hometown)
        {
            hometown.SetUpQuestBuilding<Armorer>();
            hometown.SetUpQuestBuilding<Conclave>();
            hometown.SetUpQuestBuilding<Healer>();
            hometown.SetUpQuestBuilding<Inn>();
            hometown.SetUpQuestBuilding<TownCenter>();
            hometown.SetUpQuestBuilding<Marketplace>();
            hometown.SetUpQuestBuilding<Outfitter>();
            hometown.SetUpQuestBuilding<Weaponsmith>();

            var questSource = QuestSource.Create(QuestSourceType.StarterQuests);
            hometown.townQuestSources.ProposeSource(questSource);
        }

        private void EnsureResourcesAreAvailable(Town hometown)
        {
            // The search covers wilderness only, within 10 hexes of the hometown. Towns and
            // lairs are excluded.
            var allLocations = this.world.GetLocationsInRange(hometown, 10, includeTowns: false, includeLairs: false, includeHexLocations: true)
                .Where(x => x.GetTownAtLocation() == null && x.GetLairAtLocation() == null).ToList();
            // Raw materials and resource nodes are collected separately. The wood test below looks
            // at both; the metal test looks only at what resource nodes create.
            var allRawMaterials = allLocations.SelectMany(x => x.RawMaterials);
            var allResources = allLocations.SelectMany(x => x.resources).Distinct().ToList();
            // Non-water locations are the only candidates for the forest and hill changes below.
            var allTerrain = allLocations.Where(x => x.baseEnvironment != BaseEnvironments.BodyOfWater).ToList();
	    
            // Ensure at least one piece of non-water terrain 
            if (allTerrain.IsEmpty()) {
                // If every nearby location is water, one is turned into plains so later steps have
                // land to work with. With no nearby locations at all, error 842 is logged and
                // nothing is changed.
                Location toCreate = allLocations.ChooseOne();
                if (toCreate == null) {
                    DLogger.Error(842, $"No Nearby Locations to the hometown {hometown}, the world is broken");
                    return;
                }
Location terrainLocation = toCreate;
                terrainLocation.baseEnvironment = BaseEnvironments.Plains;
                allTerrain.Add(terrainLocation);
            }

            // Wood counts as present when any raw material is Wood or any resource node creates
            // Wood.
            if (!allRawMaterials.Select(m => m.GetType()).Concat(allResources.Select(r => r.creates.GetType())).Any(t => t == typeof(Wood)))
            {
                // Prefers a land hex whose base environment allows forests. Otherwise a random
                // land hex is turned into plains. The chosen hex gets the Forest feature.
                var locationsThatProvideWood = allTerrain.Where(x => EnvironmentController.Instance.GetBaseEnvironment(x.baseEnvironment).validTerrainFeatures.ContainsKey(EnvironmentFeatures.Forest)).ChooseOne(); 
                
                if(locationsThatProvideWood == null)
                {
                    var toModify = allTerrain.ChooseOne(); // Always at least one terrain location*
                    toModify.baseEnvironment = BaseEnvironments.Plains;
                    locationsThatProvideWood = toModify;
                }

                locationsThatProvideWood.features.Add(EnvironmentFeatures.Forest);
                // Removing the wood hex from the candidates keeps the metal step from picking that
                // same hex.
                allTerrain.Remove(locationsThatProvideWood);

            }

            if (!allResources.Select(r => r.creates.GetType()).Any(t => t == typeof(Metal)))
            {
                // Same pattern for metal, using hills: a land hex whose environment allows hills,
                // or a random land hex turned into plains, gets the Hill feature plus a metal
                // vein.
                var locationsThatProvideMetal = allTerrain.Where(x => EnvironmentController.Instance.GetBaseEnvironment(x.baseEnvironment).validTerrainFeatures.ContainsKey(EnvironmentFeatures.Hill)).ChooseOne(); 
                
                if(locationsThatProvideMetal == null)
                {
                    var toModify = allTerrain.ChooseOne(); // Always at least one terrain location*
                    toModify.baseEnvironment = BaseEnvironments.Plains;
                    locationsThatProvideMetal = toModify;
                }

                    locationsThatProvideMetal.features.Add(EnvironmentFeatures.Hill);
                    MetalVein metalVein = new MetalVein();
                    // Exception to the mutatabillity rule: metalVein does not continue to spawn new veins after producing once like something like a mine, so this is acceptable
                    metalVein.Produce();
                    locationsThatProvideMetal.resources.Add(metalVein);
            }
        }

        public void RemoveSkeletonLairsTooCloseToStarterTown(Town hometown)
        {
            #region criptic comment
            // We want the player to at least get their footing in the world while the two cards are on
            // the deck. And also skeletons are too site specific and should be move to the Undead race.
            #endregion
            foreach (Lair lair in Game.Instance.world.GetLairsWithinXHexes(hometown, Constants.SkeletonSafeZone))
            {
                // Only Skeleton-race lairs within Constants.SkeletonSafeZone hexes of the hometown
                // are destroyed; other races stay.
                if (lair.race.type == RaceType.Skeleton) 
                { lair.ForceDestroy(); }
            }
        }

        /// <summary>
        /// Set up the game world now that it is completely loaded.
        /// </summary>
        public void OnFinishLoading()
        {
            // Without a player or a player location, errors 336 or 337 are logged and no startup
            // hook is installed, so OnInitialLoad never runs from here.
            if (player == null)
            {
                DLogger.Error(336, "Game finished loading without a player instance. This should be impossible. Exiting early.", Defiance.ProcessTag.SceneManagement);
                return;
            }
            else if (player.currentLocation == null)
            {
                DLogger.Error(337, "Game finished loading without a currentLocation instance. This should be impossible. Exiting early.", Defiance.ProcessTag.SceneManagement);
                return;
            }

            // OnInitialLoad runs when the HUD next finishes loading a scene. Later completions run
            // into its hasGameStarted guard.
            HUDController.Instance.LoadSceneSetupComplete += OnInitialLoad;
        }

        


        /// <summary>
        /// Initial case for the hud to start us off.
        /// As well as when we load back from save
        /// </summary>
        public void OnInitialLoad()
        {
            // Runs only once per session; a second call logs error 338 and returns.
            if (hasGameStarted)
            {
                DLogger.Error(338, "Tried to run OnInitialLoad after it was already run.", Defiance.ProcessTag.SceneManagement);
                return;
            }

            measureCumulativePlayTime.ResetTimeAtStartOfGameSession();
            // Queued actions run while hasGameStarted is still false, before the
            // character-creation screen and the tower quest start.
            RunQueuedActionsNowThatGameHasLoaded();

            // A new game with character creation opens the world-generation summary screen. The
            // log line, audio and tower-quest check after it run in both cases.
            if (characterCreation)
            {
                DLogger.Log("Starting up a new game with World information and Character Creation enabled.", Defiance.ProcessTag.Initialization);
                HUDController.Instance.worldGenSummaryScreen.Initialize();
            }

            DLogger.Log("Continuing from save", Defiance.ProcessTag.Loading);

            SoundManager.PlayLocationAudio(Instance.player.currentLocation);

            // The tower quest starts only once character creation is over, and only if it has not
            // been started before.
            if (!characterCreation && !TowerQuestSystem.HasStartedTowerQuest())
                TowerQuestSystem.StartTowerQuest();
            
            // From here on RunNowOrOnceGameHasLoaded runs actions at once instead of queueing
            // them.
            hasGameStarted = true;
        }

        #region Saving and Loading
        /// <summary>
        /// Writes data as indented JSON, creating or overwriting the file. Any exception, including
        /// serializer errors, is logged and reported as false.
        /// </summary>
        public static bool SerializeRaw<T>(T data, string fileName)
        {
            try
            {
                var serializer = GetJsonSerializer();

                using (StreamWriter sw = File.CreateText(fileName))
                {
                    serializer.Serialize(sw, data);
                    UnityEngine.Debug.Log("Finished Serializing " + fileName);

                    return true;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"Couldn't serialize {data} to {fileName}. Error: {e.Message}.");
                return false;
            }
        }

        /// <summary>
        /// Reads a JSON file into T. A missing file logs error 339, and a failed read logs the
        /// message; both return default(T).
        /// </summary>
        public static T DeserializeRaw<T>(string fileName) 
        {
            string finalSavePath = fileName;

            if (!File.Exists(finalSavePath))
            {
                DLogger.Error(339, "Couldn't find file at " + finalSavePath + ".", Defiance.ErrorSeverity.Unexpected, Defiance.ProcessTag.SceneManagement);
                return default;
            }

            try
            {
                using (StreamReader streamReader = new StreamReader(finalSavePath))
                {
                    var serializer = GetJsonSerializer();
                    return (T)serializer.Deserialize(streamReader, typeof(T));
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Couldn't deserialize " + fileName + ". Error: " + e.Message + ".");
                return default;
            }
        }

        /// <summary>
        /// Builds a new serializer on every call, with indented output and converters for Unity
        /// vectors, matrices, quaternions, colors and spherical harmonics.
        /// </summary>
        public static JsonSerializer GetJsonSerializer()
        {

            var serializer = JsonSerializer.Create(new JsonSerializerSettings() { Formatting = Formatting.Indented });

            serializer.Error += OnSerializationError;
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.Vector2Converter());
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.Vector3Converter());
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.Vector4Converter());
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.Matrix4x4Converter());
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.SphericalHarmonicsL2Converter());
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.QuaternionConverter());
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.Color32Converter());
            serializer.Converters.Add(new Newtonsoft.Json.UnityConverters.Math.ColorConverter());

            return serializer;
        }

        /// <summary>
        /// Only logs the error. It does not mark it handled, so Json.NET still throws, and
        /// SerializeRaw or DeserializeRaw turn that into false or default.
        /// </summary>
        private static void OnSerializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs e)
        {
            UnityEngine.Debug.Log("Error encountered");
        }
        #endregion

        #region World Generation
        /// <summary>
        /// Returns the map location of the first Village in town-list order. With no village it
        /// returns the first town itself. With no towns it logs error 13 and returns null.
        /// </summary>
        public Location FindStartLocation()
        {
            if (world.towns.Count <= 0)
            {
                DLogger.Error(13, "No towns available for a start location.", Defiance.ProcessTag.WorldGeneration);
                return null;
            }

            foreach (Town t in world.towns)
            {
                if (t.size == TownSize.Village)
                { return world.GetMapLocation(t); }
            }

            return world.towns[0];
        }
        #endregion

        #region Home
        /// <summary>
        /// Move player home, making old home visible.
        /// </summary>
        public void MoveHome(Location location)
        {
            // The location must be a Town; the cast throws InvalidCastException otherwise. The new
            // home and all its sub-locations become known, and the home counts as visited.
            player.Hometown = (Town)location;
            player.Hometown.SetKnown(true);
            player.Hometown.visited = true;
            foreach (Location l in player.Hometown.Locations)
            { l.SetKnown(true); }

            LoggerEx.Log("Home now {0}.", player.Hometown.name);
        }
        #endregion 

        #region Time and Events
        /// <summary>
        /// While history generation runs, both UI refresh flags are held off. Turning it off sets
        /// them again and refreshes the open inventory windows once.
        /// </summary>
        public void HistoryGenerationOn(bool isOn)
        {
            if (isOn)
            {
                updateWorldIcons = false;
                updateInventoryUI = false;
            }
            else
            {
                updateInventoryUI = true;
                InventorySystemWindow.RefreshShowingInventories();
                updateWorldIcons = true;
            }
                
        }

        public void ScheduleEvent(Schedulable x)
        {
            // Duplicates are not filtered, so scheduling the same object twice makes it due twice.
            upcomingEvents.Add(x);
        }

        public void DescheduleEvent(Schedulable x)
        {
            // Removing an event that is not scheduled does nothing. Otherwise the first matching
            // entry is removed.
            if (upcomingEvents.Contains(x))
            {
                upcomingEvents.Remove(x);
            }
        }

        /// <summary>
        /// Passes time with this order-of-operations:
        /// 
        /// ("passes time" here meaning when player.AddMinutes is called)
        ///    1.Increase world.now
        ///    2.player.hunger increases
        ///    3.Check if any simulation needs to run (simulation.PassTime)
        ///    4.Check if enemy lairs need population updates (World.OnPassTime)
        ///    5.Check if faction realm expansion/war is needed (World.OnPassTime)
        ///    6.Check for other scheduled events (ie hunger deeply affects Player)
        ///    #7 Check to see if monsters find the player
        ///    #8 Check to see if enemies interact with the player (encounter)
        ///    #9 Hunger can cause health loss and death
        ///    #10 Check to see if you've been tracked down by someone (first attack during day?)
        /// </summary>
        public void PassMinutes(ulong minutesToPass)
        {
            // Zero minutes returns before logging, so no handler or event fires.
            if (minutesToPass == 0)
            { return; }

            Player.Log($"Player passed time: {TimeUIText.GetAgeInLargestTimeUnit((float) (minutesToPass / WorldDate.minutesPerHour))}.");
            var now = world.now;
            // lastProcessedTime is a separate copy; inside the loop it holds the time before each
            // step, so boundary crossings can be detected.
            var lastProcessedTime = new WorldDate(now);

            // realDiff is worked out from copies before the loop moves the real clock. It is the
            // exact span that is then passed to the world, quest and evaluation updates.
            var realDiff = new WorldDate(now).AddMinutes(minutesToPass) - lastProcessedTime;
            float check = realDiff.InMinutes % (int)WorldDate.minutesPerHour / (float)WorldDate.minutesPerHour;
            float h = realDiff.InMinutes / (int)WorldDate.minutesPerHour + check;
            // Caps the loop at the number of whole hours plus 51 steps. Each step advances to the
            // next hour boundary at most, so a span needs roughly one step per hour plus a partial
            // first step.
            var safeLimit = (int)(minutesToPass / WorldDate.minutesPerHour) + 1 + 50;
            
            utility.While(() => minutesToPass != 0,
            () =>
            {
                // The live clock object is world.now itself, so every AddMinutes below moves world
                // time directly.
                lastProcessedTime.pureMinutes = now.pureMinutes;
                // Each step stops at the next hour boundary or at the target, whichever is sooner.
                // With 60-minute hours, passing 150 minutes from 10:40 takes steps of 20, 60, 60
                // and 10, running the hour handler at 11:00, 12:00 and 13:00 but not at 13:10.
                var max = WorldDate.minutesPerHour - (now.pureMinutes % WorldDate.minutesPerHour);
                var amountOfTime = utility.Min(minutesToPass, max);
                now.AddMinutes(amountOfTime);
                minutesToPass -= amountOfTime;

                // Calendar checks are nested: a day change is looked for only when the hour
                // changed, a week start only on a new day whose DayOfWeek is 1, a month only on a
                // new day, and a year only on a new month.
                if (now.Hour != lastProcessedTime.Hour)
                {
                    // The handlers receive the live clock standing exactly on the boundary, not a
                    // copy.
                    ProcessNewHour(now);
                    if (now.Day != lastProcessedTime.Day)
                    {
                        ProcessNewDay(now);

                        if (now.DayOfWeek == 1)
                            ProcessNewWeek(now);
                        
                        if (now.Month != lastProcessedTime.Month)
                        {
                            ProcessNewMonth(now);

                            if (now.Year != lastProcessedTime.Year)
                                ProcessNewYear(now);
                        }
                    }
                }
            },
            safeLimit);
            
			// Work that happens once per call, not per hour: player milestones, buffs, creatures
			// and patrols, then world, quests and evaluation events for the full span, then the UI
			// broadcasts and refreshes.
			ProcessTimeChange();
            world.OnPassTime(realDiff);
            QuestSystem.Instance.OnPassTime();
            Archmage.GameEvaluates.EventPassTime.Dispatch(this, realDiff).Wait();

            // h is the span in hours, a whole part plus a fraction built from the leftover
            // minutes, sent to PassHours listeners.
            Messenger<float>.Broadcast(Events.PassHours, h);
            Messenger<WorldDate>.Broadcast(Events.PassTimeTo, Now);
            DateTimeUpdate?.Invoke(Now);
            Archmage.Legacy.RivalLegacyManager.UpdateLegaciesToTime(Now);
            HUDController.QueueUpdates(UIUpdate.HexMap);
            Menu.Refresh();

            // Patrols next to the player look for them only on the two hex scenes.
            if (sceneSetup == SceneSetup.HexExploration || sceneSetup == SceneSetup.HexMap)
            {
                HuntForPlayer();
            }
        }

        /// <summary>
        /// Each converter turns its unit into whole minutes by truncation. For example, with
        /// 60-minute hours PassHours(0.01f) gives 0 minutes, which PassMinutes ignores.
        /// </summary>
        public void PassHours(float hours)
        {
            var minutes = (ulong)(hours * WorldDate.minutesPerHour);
            PassMinutes(minutes);
        }

        public void PassDays(float days)
        {
            var minutes = (ulong)(days * WorldDate.minutesPerDay);
            PassMinutes(minutes);
        }

        public void PassWeeks(float weeks)
        {
            var minutes = (ulong)(weeks * WorldDate.minutesPerWeek);
            PassMinutes(minutes);
        }

        public void PassMonths(float months)
        {
            var minutes = (ulong)(months * WorldDate.minutesPerMonth);
            PassMinutes(minutes);
        }

        public void PassYears(float years)
        {
            var minutes = (ulong)(years * WorldDate.minutesPerYear);
            PassMinutes(minutes);
        }

        /// <summary>
        /// Scheduled events run every hour even without a player; player commitments need one.
        /// </summary>
        private void ProcessNewHour(WorldDate hourStartTime)
        {
            this.ProcessScheduledEvents();

            if (player == null)
                { return; }

            player.ProcessCommitments();
        }

        private void ProcessNewDay(WorldDate dayStartTime)
        {
            // Asked every day, but CheckTutorial shows the time tutorial only once.
            CheckTutorial(Tutorial.Time);

            if (player == null) { return; }

            player.HandleHunger();
            player.ProcessBloodAlcohol();
            player.playerCalendar.Process();
            
            // The birthday fires when either the last or the next birthday equals the current
            // world time.
            if (player.LastBirthday == world.now || player.NextBirthday == world.now)
            { 
                player.OnBirthday(world.now); 
            }

            // After the player's daily updates come the bill notices, the weather change and the
            // daily tracked-stats snapshot.
            player.ShowDailyBillNotifications();

            world.HandleWeatherChanges();
            UpdateTrackedStats(dayStartTime);
        }

        private void ProcessNewWeek(WorldDate weekStartTime)
        {
            if (player == null) 
                { return; }
        }

        private void ProcessNewMonth(WorldDate monthStartTime)
        {
            if (player == null) 
                { return; }
            // The mid-month bill flag is cleared before the monthly processing, so the new month
            // can show its own mid-month notice.
            player.hasShownMidMonthBillNotification = false;
            player.ProcessMonth();
            worldQuestSources.ProcessMonthly();
        }

        private void ProcessNewYear(WorldDate yearStartTime)
        {
            if (player == null) 
                { return; }
        }

        /// <summary>
        /// Runs a birthday simulation pass on every town using the shared random generator.
        /// </summary>
        public void ProcessBirthday()
        {
            foreach (Town t in world.towns)
            {
                t.Simulate(utility.random, SimContext.Birthday);
            }
        }

        /// <summary>
        /// The first call seeds the last-run time one hour back, so it passes the throttle and runs
        /// at once. Afterwards it runs only after at least one game hour since the last run.
        /// </summary>
        public void ProcessPatrols()
        {
            if (lastPatrolProcessing == null)
            {
                lastPatrolProcessing = Now;
                lastPatrolProcessing.SubtractHours(1f);
            }
            if (Now.PureHours - lastPatrolProcessing.PureHours < 1)
                { return; }
            // Order: spawn near the player, cull far objects, then move everything and resolve
            // arrivals only if any patrol is left.
            SpawnPatrols();
            CullMapObjects();
            if (patrols.Any() || npcPatrols.Any())
            {
                MovePatrols();
                OnPatrolsMoved();
            }
            lastPatrolProcessing = Now;
        }

        /// <summary>
        /// Records five legacy scores under fixed stat names at the given date. It runs at new-game
        /// setup and at each new day.
        /// </summary>
        private void UpdateTrackedStats(WorldDate worldDate)
        {
            var payload = Archmage.Legacy.LegacyManager.GetPlayerLegacyPayload();
            Archmage.GameStats.GameStatsTracker.SetGameStatValue("Legacy", payload.legacyScore, worldDate);
            Archmage.GameStats.GameStatsTracker.SetGameStatValue("BaseLegacy", payload.baseLegacyScore, worldDate);
            Archmage.GameStats.GameStatsTracker.SetGameStatValue("Renown", payload.renownScore, worldDate);
            Archmage.GameStats.GameStatsTracker.SetGameStatValue("Power", payload.powerScore, worldDate);
            Archmage.GameStats.GameStatsTracker.SetGameStatValue("Affluence", payload.affluenceScore, worldDate);
        }

        public void SpawnPatrols()
        {
            // Monster and NPC patrols use two independent rolls. Each caps the number spawned at
            // the smaller of the per-roll cap and the room left under the maximum; with the
            // maximum already reached, the cap is zero or less.
            if (utility.d100() <= Constants.ChanceToGenerateMonsterPatrol)
            {
                int capSpawnNumber = Mathf.Min(Constants.MonsterPatrolSpawnCap, Constants.MaxNumberOfMonsterPatrols - patrols.Count);
                int numToSpawn = utility.RandomRange(0, capSpawnNumber);
                SpawnPatrols(numToSpawn);
            }
            if (utility.d100() <= Constants.ChanceToGenerateNPCPatrol)
            {
                int capSpawnNumber = Mathf.Min(Constants.NPCPatrolSpawnCap, Constants.MaxNumberOfNPCPatrols - npcPatrols.Count);
                int numToSpawn = utility.RandomRange(0, capSpawnNumber);
                SpawnPatrolsNPC(numToSpawn);
            }
        }

        public void SpawnPatrols(int numToSpawn)
        {
            // Patrols appear on the ring exactly one hex beyond sight. For example, by day on open
            // ground the sight radius is 2, so they spawn 3 hexes away.
            float spawnRange = MaxPlayerVisibility + 1;
            List<Location> hexesInRange = world.GetLocationAtExactRange(player.currentLocation, (int)spawnRange);
            List<Location> townSafeZone = Instance.world.GetTownSafeZone();

            for (int i = 0; i < numToSpawn; i++)
            {
                // Preconditions for spawning:
                // 1. Not water
                // 2. Not in town safe zone
                // 3. No current patrols
                // 4. No current npc
                // 5. Has a lair(s)
                List<Location> hexCandidates = hexesInRange
                    .Where(hex => !hex.IsWaterTile &&
                                  !townSafeZone.Contains(hex) &&
                                  hex.patrolsHere.IsEmpty() &&
                                  hex.GetAllPeopleHere().IsEmpty() &&
                                  hex.GetLairsInRange().Any()).ToList();

                if (!hexCandidates.IsEmpty())
                {
                    Location patrolSpawn = hexCandidates.ChooseOne();
                    // The patrol belongs to a random lair in range of the chosen hex and gets a
                    // random route starting there.
                    Patrol patrol = new Patrol(patrolSpawn.GetLairsInRange().ChooseOne(), patrolSpawn);
                    patrol.SetupRandomRoute(patrolSpawn);
                    RollToSeeIfWePerceiveThem(patrol);
                    AddPatrol(patrol);

                }
            }
        }

        /// <summary>
        /// Perception check against the patrol's detection difficulty. When the lair's race has a
        /// lore stat, the player's value of it (truncated) is added as a bonus. Success marks the
        /// patrol as recognized.
        /// </summary>
        private void RollToSeeIfWePerceiveThem(Patrol patrol)
        {
            int bonus = 0;
            if (patrol.lair.race.loreType != null)
            {
                float lore = player.GetTotalStatValue(patrol.lair.race.loreType.Value);
                bonus += (int)lore;
            }
            if (player.SkillCheck(Stat.Perception, patrol.GetDetectionDC(), bonus, true).Success)
            {
                patrol.hasBeenRecognized = true;
            }
        }

        private void SpawnPatrolsNPC(int numToSpawn)
        {
            float spawnRange = MaxPlayerVisibility + 1;
            List<Location> hexesInRange = world.GetLocationAtExactRange(player.currentLocation, (int)spawnRange);
            for (int i = 0; i < numToSpawn; i++)
            {
                // Any non-water hex on the ring may be picked, with none of the monster spawn
                // rules. A null hero from GetHero skips that spawn.
                Location spawn = hexesInRange
                    .Where(x => !x.IsWaterTile).ToList() // not water
                    .ChooseOne();
                Character hero = GetHero();
                if (hero != null)
                {
                    hero.Visit(spawn);

                    // The hero is placed at the spawn hex and given a trip to it first, then a
                    // trip to a random destination.
                    hero.traveler.AddTask(new TravelTo(spawn, true, true));
                    
                    // The nearest town is added on its own and may show up again among the towns
                    // within 10 hexes, which raises its chance of being picked.
                    List<Location> destinations = new List<Location> { world.GetClosest(spawn, world.towns) };
                    destinations.AddRange(world.GetLocationsInRange(spawn, 10, includeTowns: true, includeLairs: false, includeHexLocations: false));
                    Location destination = destinations.ChooseOne();
                    hero.traveler.AddTask(new TravelTo(destination));
                    AddPatrol(hero);
                }
            }
        }

        /// <summary>
        /// Builds a Patrol at the lair's parent location. This method does not add it to patrols or
        /// cullables.
        /// </summary>
        public void SpawnPatrol(Lair lair)
        {
            new Patrol(lair, lair.ParentLocation);
        }

        public void MovePatrols()
        {
            // Each traveler, monster or NPC, runs its tasks only on a d100 roll above 10 and only
            // when not marked skipped. Every skip mark is then cleared, so a skip lasts for one
            // movement round.
            List<TravelComponent> travelingEntities = patrols.Select(x => x.traveler).ToList();
            travelingEntities.AddRange(npcPatrols.Select(x => x.traveler).ToList());
            foreach (TravelComponent traveler in travelingEntities)
            {
                if (utility.d100() > 10 && !traveler.isSkipped)
                { 
                    traveler.ProcessTasks(); 
                }
            }
            travelingEntities.ForEach(x => x.isSkipped = false);
        }

        /// <summary>
        /// After processing all of the patrols movement and such,
        /// then the game will see where the newcomers are, and resolve their public visits.
        /// </summary>
        public void OnPatrolsMoved()
        {
            // Each location patrols moved into handles its newcomers once. Clearing the list
            // afterwards stops the same arrivals from being handled twice.
            foreach (Location location in dirtiedLocations)
            { location.ProcessNewcomers(); }
            dirtiedLocations.Clear();
        }


        /// <summary>
        /// The Add and Remove overloads update the typed list and cullables together, so the two
        /// stay in step.
        /// </summary>
        public void AddPatrol(Patrol patrol)
        {
            patrols.Add(patrol);
            cullables.Add(patrol);
        }

        public void RemovePatrol(Patrol patrol)
        {
            patrols.Remove(patrol);
            cullables.Remove(patrol);
        }


        public void AddPatrol(Character npc)
        {
            npcPatrols.Add(npc);
            cullables.Add(npc);
        }

        public void RemovePatrol(Character npc)
        {
            npcPatrols.Remove(npc);
            cullables.Remove(npc);
        }


        private void CullMapObjects()
        {
            // Loops over a copy, so OnCull may remove its own entry. Entries without a location
            // are skipped; the rest are culled at or beyond Constants.CullingRange hexes from the
            // player.
            foreach (ICullable cullable in cullables.Where(x => x.currentLocation != null).ToList())
            {
                if (world.DistanceInHexs(cullable.currentLocation, player.currentLocation) >= Constants.CullingRange)
                {
                    cullable.OnCull();
                }
            }
        }

        /// <summary>
        /// Builds a text report: the patrol count, then each monster patrol and each NPC patrol
        /// with its location, distance and direction from the player, followed by one tab-indented
        /// line per queued task.
        /// </summary>
        public string GetPatrolReport()
        {
            string s = $"Patrols: {patrols.Count}";
            foreach (Patrol patrol in patrols)
            {
                float distance = player.currentLocation.DistanceTo(patrol.currentLocation);
                string direction = player.currentLocation.DirectionTo(patrol.currentLocation);
                s += $"\n{patrol.lair.race.name} {patrol.id}: {patrol.currentLocation} [{distance} {direction}]";
                foreach (AITask task in patrol.traveler.tasks)
                {
                    s += $"\n\t{task}";
                }
            }
            foreach (Character npc in npcPatrols)
            {
                float distance = player.currentLocation.DistanceTo(npc.currentLocation);
                string direction = player.currentLocation.DirectionTo(npc.currentLocation);
                s += $"\n{npc.FullName}: {npc.currentLocation} [{distance} {direction}]";
                foreach (AITask task in npc.traveler.tasks)
                {
                    s += $"\n\t{task}";
                }
            }
            return s;
        }

        private void ProcessTimeChange()
        {
            if (player == null)
                { return; }


            player.ProcessMilestones();
            player.ProcessBuffs();
            player.TestCreaturesValid();
            ProcessPatrols();
        }

        private void ProcessScheduledEvents()
        {
            // Snapshots the ready events before running them. An event scheduled inside
            // OnProcessed is not run in this pass and waits for the next hour.
            foreach (Schedulable s in upcomingEvents.Where(x => x.IsReady()).ToList())
            {
                s.OnProcessed();
                upcomingEvents.Remove(s);
            }
        }
        #endregion

        #region Bestiary related
        public void SetLoreLevel(EnemyType enemyType, int loreLevel)
        {
            // A missing key is added with the given value; an existing key is overwritten.
            if (!loreLevels.ContainsKey(enemyType)) { loreLevels.AddAccumulate(enemyType, loreLevel); }
            else { loreLevels[enemyType] = loreLevel; }
        }

        /// <summary>
        /// Reading an unknown type inserts a 0 entry, so reads also add to the saved dictionary.
        /// </summary>
        public int GetLoreLevel(EnemyType enemyType)
        {
            if (!loreLevels.ContainsKey(enemyType)) { loreLevels.AddAccumulate(enemyType, 0); }
            return loreLevels[enemyType];
        }

        /// <summary>
        /// The total is the permanent level plus the temporary one, with both dictionaries gaining
        /// 0 entries for unseen types.
        /// </summary>
        public int GetTotalLoreLevel(EnemyType enemyType)
        {
            if (!loreLevels.ContainsKey(enemyType)) { loreLevels.AddAccumulate(enemyType, 0); }
            if (!tempLoreLevels.ContainsKey(enemyType)) { tempLoreLevels.AddAccumulate(enemyType, 0); }
            return loreLevels[enemyType] + tempLoreLevels[enemyType];
        }

        public void SetTempLoreLevel(EnemyType enemyType, int loreLevel)
        {
            if (!tempLoreLevels.ContainsKey(enemyType))
                { tempLoreLevels.AddAccumulate(enemyType, loreLevel); }
            else 
                { tempLoreLevels[enemyType] = loreLevel; }
        }

        public int GetTempLoreLevel(EnemyType enemyType)
        {
            if (!tempLoreLevels.ContainsKey(enemyType)) { tempLoreLevels.AddAccumulate(enemyType, 0); }
            return tempLoreLevels[enemyType];
        }
        #endregion

        #region Bard Related

        /// <summary>
        /// Get a list of all possible Scholas in the game.
        /// </summary>
        public List<School> GetSpellSchools()
        {
            // Returns a new list of the five casting schools on every call.
            return new List<School> { School.Arcane, School.Fire, School.Ice, School.Earth, School.Storm };
        }

        public CastingContext GetCurrentCastingContext()
        {
            // First match wins: no player or location gives None, then battle, then encounter,
            // then the hex map, town, indoor and outdoor.
            if (player == null) 
            { return CastingContext.None; }
            
            if (player.currentLocation == null) 
                { return CastingContext.None; }

            if (sceneSetup == SceneSetup.InsideBattle) 
                { return CastingContext.Battle; }

            if (sceneSetup == SceneSetup.InsideEncounter) 
                { return CastingContext.Encounter; }

            // A top-level location with the hex map open gives Map, ahead of the Town check below.
            if (player.currentLocation.ParentLocation == null && HUDController.Instance.IsHexMapShowing) 
                { return CastingContext.Map; }

            if (player.currentLocation.isTown)
                { return CastingContext.Town; }

            // A dungeon counts as indoors even when its location is flagged as outside.
            if (!player.currentLocation.isOutside || player.IsInDungeon())
                { return CastingContext.IndoorLocation; }

            return CastingContext.OutdoorLocation;
        }
        #endregion
        #region Ui Notifications
        /// <summary>
        /// Permanent notification on the left of the screen.<br/>
        /// Notifications are informational text like "Your Apprentice delivered the raw ore."<br/>
        /// Notifications indicate to the player that something automatic happened in the simulation.
        /// </summary>
        /// <param name="tooltipText"></param>
        /// <param name="category"></param>
        public void AddNotification(string tooltipText, NotificationCategory category, WorldDate eventTime = null, Action OnClickCallback = null)
        {
            // Builds the notification and sends it through the overload below, which applies the
            // category settings.
            var notification = Notification.NotificationFactory(tooltipText, category, eventTime, OnClickCallback);
            AddNotification(notification);
        }

        public void AddNotification(Notification notification)
        {

            //added check to disable creation of notification based on saved settings
            var settings = notificationSettings.FirstOrDefault(s => s.Category == notification.notificationCategory);

            if (settings != null)
            {
                notification.SetSettings(settings);
            }

            if (notification.disabled)
            {
                MonoBehaviour.print("notification \"" + notification.GetToolTipText() + "\" happened but that category of notification is disabled in settings");
                return;
            }

            notifications.Add(notification);
            // Every add or remove rebuilds the notification UI from the whole list.
            NotificationSystem.CreateNotifications();
        }

        public void RemoveNotification(Notification notification)
        {
            notifications.Remove(notification);
            NotificationSystem.CreateNotifications();
        }

        public void RemoveAllNotifications()
        {
            notifications.Clear();
            NotificationSystem.CreateNotifications();
        }

        /// <summary>
        /// Always blocking, and plays the named sound rather than the default notice sound.
        /// </summary>
        public void Notice(string s, string customSound)
        {
            WindowNotificationPanel.AddNotice(s, true);
            MasterAudioObjectController.PlaySound(customSound);
        }

        public void Notice(string s, bool isBlocking, bool playSound = false)
        {
            WindowNotificationPanel.AddNotice(s, isBlocking);

            if (playSound)
            {
                Messenger.Broadcast(Events.PlayNotice);
            }
        }

        public void Notice(string s, bool playSound = false)
        {
            // The short overloads pick blocking or non-blocking, and play the default notice sound
            // only when asked.
            Notice(s, isBlocking: true, playSound);
        }

        public void NoticeNonBlocking(string s, bool playSound = false)
        {
            Notice(s, isBlocking: false, playSound);
        }

        /// <summary>
        /// Timed notices go through a separate panel call, by default for 1.0.
        /// </summary>
        public void NoticeTimed(string s, bool playSound = false, float time = 1.0f)
        {
            WindowNotificationPanel.AddNoticeTimed(s, time);

            if (playSound)
            {
                Messenger.Broadcast(Events.PlayNotice);
            }
        }
        #endregion

        #region Decisions
        // Dialog asks a player to decide between two options, then fires off the proceed/cancel function.
        public static void Dialog(string title, string image, string text, string choice1, string choice2, Action<object> proceed)
        {
            // The first choice runs proceed. The second maps to Cancel, which does nothing, so
            // picking it just dismisses the card.
            var options = new List<Tuple<string, Action<object>>>();
            options.Add(new Tuple<string, Action<object>>(choice1, proceed));
            options.Add(new Tuple<string, Action<object>>(choice2, Cancel));

            EventCardManager.QueueEventCard(new EventCardData(title, image, text, EventCardAction.PlayerActionForceChoice, options));
        }

        private static void Cancel(object payload)
        {
        }
        #endregion

        #region Character Interaction
        public void SetCurrentNPC(Character character)
        {
            // Unhooking the previous NPC first means only one NPC's emotion changes reach the
            // handler. Setting the same NPC twice leaves one subscription.
            if (CurrentNPC != null)
                { CurrentNPC.Personality.emotionalState.OnUpdate -= OnNPCEmotionStateChanged; }
            
            CurrentNPC = character;
            character.Personality.emotionalState.OnUpdate += OnNPCEmotionStateChanged;
            // The emotion at selection is stored as the baseline, so only later changes play a
            // sound.
            CurrentNPCLastEmotion = character.Personality.emotionalState.Get();

            // An NPC at another location is only logged as error 774; selection goes ahead.
            if (character.currentLocation != player.currentLocation)
            { DLogger.Error(774, $"Tried to set the current NPC to an NPC that is not present at this location.", Defiance.ErrorSeverity.Unexpected, Defiance.ProcessTag.NPCs); }

            // Starts the conversation with this NPC and teaches the player their full name as a
            // person keyword tied to their id.
            SystemConversation.Instance.Initialize(character);
            subjectKnowledgeManager.LearnKeyword(character.FullName, SubjectCategory.Person, character.characterId);
        }

        public void ClearCurrentNPC()
        {   
            if(CurrentNPC != null)
            {
                // The NPC's temporary emotion is reset when the conversation ends, and the handler
                // is unhooked.
                CurrentNPC.Personality.emotionalState.OnUpdate -= OnNPCEmotionStateChanged;
                CurrentNPC.Personality.emotionalState.ResetTemporaryEmotionState();
            }
            CurrentNPC = null;
        }

        public void OnNPCEmotionStateChanged()
        {
            Bard.Shared.Emotion newEmotion = this.CurrentNPC.Personality.emotionalState.Get();
            // A repeated emotion is ignored. A new one becomes the baseline even when the switch
            // below plays no sound for it.
            if (this.CurrentNPCLastEmotion == newEmotion)
                return;

            this.CurrentNPCLastEmotion = newEmotion;

            string eventName;
            if (CurrentNPC.IsMale)
                eventName = "NPC_EmotionalState_Male_";
            else
                eventName = "NPC_EmotionalState_Female_";

            // For example, a female NPC turning Happy plays NPC_EmotionalState_Female_Happy.
            // Emotions not listed play nothing.
            switch (this.CurrentNPCLastEmotion)
            {
                case Bard.Shared.Emotion.Neutral:
                    eventName += "Neutral";
                    break;
                case Bard.Shared.Emotion.Disgust:
                    eventName += "Disgust";
                    break;
                case Bard.Shared.Emotion.Happy:
                    eventName += "Happy";
                    break;
                case Bard.Shared.Emotion.Sad:
                    eventName += "Sad";
                    break;
                default:
                    return;
            }

            Messenger<string>.Broadcast(Events.PlaySound, eventName);
        }
        #endregion

        #region Game Over
        /// <summary>
        /// Begin a chain of events that results in the game ending because the player died, became unconscious and wasn't revived,
        /// or otherwise broke the game and had to be ended by some mechanism. (messenger events fired, screen change, transition animation)
        /// </summary>
        /// <param name="reason"></param>
        public void GameOver(GameOverReason reason)
        {

            // Scene and reason are stored before the broadcast, so GameOver listeners can read
            // them.
            gameStateJustBeforeGameOver = sceneSetup;
            gameOverReason = reason;
            Messenger.Broadcast(Events.GameOver);

            var actionQueue = new LoadActionQueue();

            // Runs under a loading screen: clear messenger listeners, clear sequences, kill all
            // DOTween tweens, then load the game-over scene on top. The GameOver broadcast above
            // goes out before listeners are cleared.
            actionQueue.Add(Messenger.Clear, "Clearing messages");
            actionQueue.Add(Sequencer.Clear, "Clearing sequences");
            actionQueue.Add(() => { DOTween.Clear(true); }, "Clearing animations");

            actionQueue.Add(async () =>
            {
                await ApplicationMaster.Instance.StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("SceneGameOver")).ToAsync().DLogMultithreadedExceptions();
            }, "Loading Game Over screen");
            
            ApplicationMaster.Instance.DoLoadingScreen(actionQueue, LoadingType.RandomImages).DLogMultithreadedExceptions();
        }

        /// <summary>
        /// Begin a chain of events that ends the game because the player went bankrupt.
        /// </summary>
        public void Bankrupt()
        {

            // Bankruptcy ends the game with the Imprisoned reason.
            GameOver(reason: GameOverReason.Imprisoned);

        }
        #endregion

        #region Travel
        public void TravelTo(Location to, bool goToHexMap = false, bool isPassingTime = true)
        {
            // Only one trip at a time. Follow-up trips should subscribe to OnTravelFinished.
            if (traveling)
            {
                DLogger.Log($"Player is already in the process of traveling. Ignoring request to travel to {to}. If you want to enqueue multiple travels, look at the Game.OnTravelFinished event.", Defiance.ProcessTag.TravelSystem);
                return;
            }

            traveling = true;
            var previous = player.currentLocation;

            // Failure path: unhook itself, clear the travel state, and travel back to the previous
            // location without passing time.
            void FinishTravelThatCrashed(Exception exception)
            {
                HUDController.Instance.OnExceptionDuringLoadSceneSetup -= FinishTravelThatCrashed;
                DLogger.Error($"Encountered error while travelling. Resetting travel state.\n{exception}", Defiance.ErrorSeverity.Debug, Defiance.ProcessTag.TravelSystem);
                ResetTravelState();
                TravelTo(previous, goToHexMap, false);
            }

            // Hooked to the HUD so errors during the later scene load come back here as well as
            // errors thrown synchronously below.
            HUDController.Instance.OnExceptionDuringLoadSceneSetup += FinishTravelThatCrashed;

            try
            {
                SystemConversation.Instance.Dispose();
                SceneSetup level;
                // Map travel always lands on the top-level location of the target; other trips
                // pick a scene from the target's type.
                if (goToHexMap)
                {
                    level = SceneSetup.HexMap;
                    to = to.GetTopLevelLocation();
                }
                else
                {
                    level = GetSceneSetupFromLocation(to);
                }

                ulong travelMinutes = 0;
                if (isPassingTime)
                {
                    travelMinutes = GetTravelMinutesForCharacter(previous, to, player);
                    //per-trip aggregate animal handling xp accumulated here
                    if (level == SceneSetup.HexMap && player.IsMountedOnCreature()) {
                        if (!previous.HasRoad || !to.HasRoad) {
                            player.GetStats().AddStatExp(Stat.HandleAnimal, 1); 
                        }
                    }
                }

                // Boat handling and movement sound happen only with the hex map on screen. A boat
                // sound set by BoatMovement replaces the default sound once and is then cleared.
                if (HUDController.Instance.IsHexMapShowing)
                {
                    BoatMovement(player.currentLocation, to);
                    SoundMovement soundMovement;
                    if (soundMovementOverride != null)
                    {
                        soundMovement = soundMovementOverride;
                    }
                    else
                    {
                        soundMovement = new SoundMovement();
                    }
                    soundMovement.movingFrom = player.currentLocation;
                    soundMovement.movingTo = to;
                    Messenger<SoundMovement>.Broadcast(Events.OnPlayerMovement, soundMovement);
                    soundMovementOverride = null;
                }

                TravelToFinished(to, previous, level, travelMinutes);
            }
            catch (Exception e)
            {
                FinishTravelThatCrashed(e);
            }
        }

        public int GetTravelDistanceInDirectMiles(Location start, Location finish)
        {
            // Straight hex-count distance between the two positions, ignoring terrain and path
            // cost.
            return HexMapUtility.CubeDistance(start.Position, finish.Position);
        }

        public ulong GetTravelMinutesForCharacter(Location start, Location finish, Character character)
        {
            // Scales the shared travel time by 10 divided by the traveler's Traversal Speed, so a
            // speed of 10 keeps it unchanged. For example, 120 minutes at speed 8 gives 150; at
            // speed 25 it gives 48, which rounds down to 30.
            ulong travelMinutes = this.GetTravelMinutesCommon(start, finish) * 10;
            int travelSpeed = (int)character.GetTotalStatValue(Stat.TraversalSpeed);
            ulong correctedTime = travelMinutes / (ulong)travelSpeed;
            if (correctedTime > 0)
            {
                correctedTime = correctedTime -= correctedTime % 30; // round down to nearest 30 minutes of travel
                if (correctedTime == 0)
                {
                    // A nonzero result below 30 is raised to 30, so short trips still cost half an
                    // hour; zero stays zero.
                    correctedTime = 30; // traveled far - you get at least 30 minutes when the calculation comes out to less.
                }
            }
            return correctedTime;
        }

        public ulong GetTravelMinutesCommon(Location start, Location finish)
        {
            // Path weight is in hours. Leaving a building adds
            // Constants.buildingHoursPassedOnLeaving before converting to minutes.
            float traveltime = world.CalculateWeightOfPath(start, finish);

            // Characters need time to get out of buildings
            if (start is Building)
            {
                traveltime += Constants.buildingHoursPassedOnLeaving;
            }

            // Truncated to whole minutes, then rounded down to a multiple of 30 with a 30-minute
            // floor. With 60-minute hours, 1.4 hours gives 84 minutes, then 60; 0.2 hours gives
            // 12, then 30.
            ulong travelMinutes = (ulong)(traveltime * WorldDate.minutesPerHour);  // convert hours to minutes
            if (travelMinutes > 0)
            {
                travelMinutes = travelMinutes -= travelMinutes % 30; // round down to nearest 30 minutes of travel
                if (travelMinutes == 0)
                {
                    travelMinutes = 30; // traveled far - you get at least 30 minutes when the calculation comes out to less.
                }
            }
            return travelMinutes;
        }

        private void TravelToFinished(Location to, Location previous, SceneSetup level, ulong travelMinutes)
        {
            if (level == SceneSetup.HexMap)
            { to.SkipAllTravelerTurns(); }

            // The visit comes before time passes, so hourly and daily effects happen with the
            // player already at the destination.
            to.CharacterVisit(utility.random, player, "", level);
            if (travelMinutes > 0)
            {
                PassMinutes(travelMinutes);
                // Stamina is affected only when the top-level location changes.
                if (previous.GetTopLevelLocation() != to.GetTopLevelLocation()) // Character has left where they were a key location: town or lair
                {
                    to.AffectPlayerStamina();
                }

            }

            // Fog and the finished-travel notice wait for the HUD to finish loading the new scene.
            HUDController.Instance.LoadSceneSetupComplete += UpdateFogBuff;
            HUDController.Instance.LoadSceneSetupComplete += NotifyTravelFinished; 

            Messenger<Location>.Broadcast(Events.PlayLocationAudio, to);
            HUDController.Instance.ChangeSceneSetup(level);
        }

        private void ResetTravelState()
        {
            traveling = false;
            // Clears the static event entirely, so any subscriber left from this trip is dropped.
            OnTravelFinished = null;
        }
        private void NotifyTravelFinished()
        {
            // Subscribers run while the travel flag is still set, and the event is emptied right
            // after.
            OnTravelFinished?.Invoke();
            ResetTravelState();
        }

        public void OnAllMovementComplete()
        {
            Location playerLocation = player.currentLocation;
            bool foundSomething = false;
            // Quest triggers run first. Then at most one of skirmish, patrol or random encounter
            // starts, and an encounter already open counts as having found something.
            TryQuestTriggers();
            if (HUDController.Instance.encounterManagerUI.CurrentEncounter == null)
            {
                foundSomething = StopAtFirstTrue(TrySkirmish, TryPatrol, TryRandomEncounter);
            }
            else
            {
                foundSomething = true;
            }

            HuntForPlayer();


            // Each detectable track is encountered and gets its own detection check. The tracks
            // notice is shown only when nothing else happened and at least one track is detected.
            var tracks = playerLocation.CurrentTracks.Where(x => x.IsDetectable()).ToList();
            foreach (var track in tracks)
            {
                track.OnEncountered();
                if(track.PerformDetectionSkillCheck().Success)
                {
                    track.OnDetected();
                }
            }

            if (!foundSomething)
            {
                if (tracks.Any(x => x.detected))
                {
                    Notice("You spot some tracks.", playSound: true);
                }
            }
        }

        private void HuntForPlayer()
        {
            // Only patrols in neighbouring hexes search; patrols in the player's own hex are
            // handled by TryPatrol.
            var neighbors = player.currentLocation.GetNeighbors();
            foreach (var neighbor in neighbors)
            {
                foreach (var patrol in neighbor.patrolsHere)
                {
                    patrol.LookForPlayer();
                }
            }
        }

        private bool TrySkirmish()
        {
            // Enters the first skirmish among the current location's sub-locations, if any.
            var skirmish = Instance.player.currentLocation.Locations.OfType<Skirmish>().FirstOrDefault();
            if (skirmish != null)
            {
                skirmish.EnterFray(player);
                return true;
            }
            return false;
        }
        private bool TryPatrol()
        {
            // Starts an encounter with a random patrol in the player's hex, if there is one.
            var patrol = Instance.player.currentLocation.patrolsHere.ChooseOne();
            if (patrol != null)
            {
                patrol.Encounter(player);
                return true;
            }
            return false;
        }

        private bool TryRandomEncounter()
        {
            // Random travel encounters are rolled only on the hex map scene.
            if (this.sceneSetup != SceneSetup.HexMap)
                return false;

            return RandomEncounters.CheckForRandomEncounter(Bard.Shared.EncounterType.Travel, Instance.player.currentLocation);
        }

        private void TryQuestTriggers()
        {
            QuestSystem.Instance.ProcessTriggers(TriggerType.OnEnterLocationMapLevel);
        }

        /// <summary>
        /// Runs the tests in order and stops at the first that returns true, so later tests never
        /// run after a hit.
        /// </summary>
        private bool StopAtFirstTrue(params Func<bool>[] tests)
        {
            foreach (Func<bool> test in tests)
            {
                if (test())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsLocationTraversable(Location from, Location target)
        {
            // Land is always traversable; water only when a boat waits at the target or sits at
            // the origin.
            if (target.baseEnvironment != BaseEnvironments.BodyOfWater || target.boat != null || from.boat != null)
            {
                return true;
            }
            return false;
        }

        public void GoToMageTower(object payload)
        {
            // Needs a MageTower payload; any other payload logs error 876. A locked tower does
            // nothing.
            var tower = payload as Archmage.ChunkyMageTower.MageTower;
            if (tower == null)
            { 
                DLogger.Error(876, "GoToMageTower requires a MageTower payload");
                return; 
            }

            if (tower.isLocked) { return; }

            var loc = new Vector2Int(tower.X, tower.Y);

            // Finds the tower's hex by its X and Y coordinates; if none exists, error 877 is
            // logged and nothing changes.
            if (!Instance.world.locationDictionary.ContainsKey(loc))
            { DLogger.Error(877, $"Tower location not found: ({tower.X}, {tower.Y})"); return; }

            Location towerLocation = Instance.world.locationDictionary[loc];
            player.Visit(towerLocation);

            // If the tower scene is already open, it switches to this tower in place instead of
            // changing the scene.
            if (SceneChunkyMageTower.IsRunning())
            {
                SceneChunkyMageTower.MageTower = tower;
                SceneChunkyMageTower.SetUp();
                return;
            }

            HUDController.Instance.ChangeSceneSetup(SceneSetup.PlayerMageTower);

        }

        public void GUIMoveToLocation(Location selectedLocation)
        {
            var currentLocation = player.currentLocation;

            // The path includes the current location, so Second() is the next hex. Each click
            // moves one hex toward the target.
            var path = world.FindPath(currentLocation, selectedLocation);
            if (path == null)
            {
                this.Notice("You cannot reach that location right now.");
                return; // canceled
            }

            var nextLocation = path.Second();

            if (!this.IsLocationTraversable(currentLocation, nextLocation))
            {
                this.Notice("You cannot go to that location right now.");
                return; // canceled
            }

            // Checks in order: a path exists, the next hex can be crossed, no map instances are
            // moving, the player is not overburdened, and the player is not inside a walled town.
            if (areMapInstancesMoving)
                { return; }
            if (player.buffs.IsBuffActive(BuffType.Overburdened))
            {
                Notice("You cannot move while overburdened. To remove overburdened, drop some items onto the ground by dropping an item outside your inventory.");
                return;
            }

            var currentTown = currentLocation.GetTownAtLocation();
            if (currentLocation.isTown && currentTown != null && currentTown.walled)
            {
                this.Notice("You must safely leave walled towns before travelling.");
                return;
            }

            totalHexesTravelled++;
            if (totalHexesTravelled >= 3)
                { 
                    this.CheckTutorial(Tutorial.HexMapEnterHex); 
                }

            // Map travel passes time and lands on the top-level location of the next hex.
            this.TravelTo(nextLocation, goToHexMap: true, isPassingTime: true);
        }

        /// <summary>
        /// Will return true if the boat travelled over water along with the player.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        private bool BoatMovement(Location from, Location to)
        {
            if (!HUDController.Instance.IsHexMapShowing)
                { return false;    }

            // A boat at the origin will stay behind unless it moves with the player. Boarding
            // means no boat here and one at the target, and a player-only boat at the target
            // forces draft animals to stay behind.
            bool boatMovedWithPlayer = false;
            bool boatWillBeLeftBehind = from.boat != null;
            bool aboutToEmbarkOrPutInBoat = !boatWillBeLeftBehind && to.boat != null;
            bool enterZeroCostBoat = from.IsWaterTile && to.IsWaterTile;
            // The origin boat can make this move when it is not limited to shallows or the target
            // is shallow water. It can move into the target only if no boat is already there.
            bool fromBoatTraversable = !boatWillBeLeftBehind || from.boat.shallowsOnly == false || to.IsShallowWater;
            bool toBoatTraversable = to.boat == null && fromBoatTraversable;
            bool cannibalizingPlayerBoat = aboutToEmbarkOrPutInBoat && to.boat.playerOnly;
            Boat boat = null;

            if (boatWillBeLeftBehind)
            {
                from.boat.OnMove();
                if (fromBoatTraversable == false)
                {
                    // For example, a shallows-only boat heading into deep water gets this notice,
                    // stays put, and gets OnLeave below.
                    Notice("Water is too deep for this boat.");
                }
                boat = from.boat;
            }
            else if (aboutToEmbarkOrPutInBoat)
            {
                to.boat.OnMove();
                if (cannibalizingPlayerBoat)
                {
                    LeaveBehindDraftCreatures(from);
                }
                boat = to.boat;
                boat.OnBoard();
            }

            // The boat moves with the player only from water to water into a free hex it can
            // reach. That move then rolls for a ship-travel encounter.
            if (enterZeroCostBoat && 
                boatWillBeLeftBehind && 
                toBoatTraversable)
            {
                from.boat.UpdateLocation(to);
                from.boat = null;
                boatMovedWithPlayer = true;
                if (Constants.shipTravelEncounterChance.Roll())
                {
                    Instance.RunEncounter(new EncounterShipTravel());
                }
            }
            else
            {
                from.boat?.OnLeave();
            }

            // A boat sound is always set for the next movement broadcast, even when no boat was
            // involved.
            soundMovementOverride = new SoundMovementBoat(boat);
            return boatMovedWithPlayer;
        }

        private void LeaveBehindDraftCreatures(Location location)
        {
            var creatures = player.GetCreatures();
            if (creatures == null || creatures.Count == 0)
                { return; }

            // Loops from the last creature to the first, removing each from the player and adding
            // it to the location's draft-creature list, which is created if missing.
            for (int i = creatures.Count - 1; i >= 0; i--)
            {
                Location loc = location;
                if (loc.draftCreatures == null)
                { loc.draftCreatures = new List<Archmage.Creatures.Creature>(); }
                location.draftCreatures.Add(creatures[i]);
                player.RemoveCreature(creatures[i]);
            }
            Notice("Your boat is too small for draft animals, so they have been left behind.");
        }

        public void RunEncounter(Encounter encounter)
        {
            HUDController.Instance.encounterManagerUI.RunEncounter(encounter);
        }

        private SceneSetup GetSceneSetupFromLocation(Location location)
        {
            // First match wins; anything not listed falls back to hex exploration.
            if (location is Lair)
            { return SceneSetup.InsideDungeon; }
            else if (location is Campsite)
            {
                return SceneSetup.InsideCampsite;
            }
            else if (location is Building)
            {
                return SceneSetup.InsideBuilding;
            }
            else if (location is Town)
            {
                return SceneSetup.InsideTown;
            }
            return SceneSetup.HexExploration;
        }

        /// <summary>
        /// False in battle, in a dungeon, or anywhere whose top-level location is a town.
        /// </summary>
        public bool IsGenericLocation()
        {
            if (sceneSetup == SceneSetup.InsideBattle)
                { return false; }
            else if (Dungeons.CurrentDungeon != null)
                { return false; }
            else if (player.currentLocation.GetTopLevelLocation() is Town)
                { return false; }
            return true;
        }

        /// <summary>
        /// Gets the existing town or wilderness map location that corresponds to the player current location,
        /// if generated.
        /// The town could be null if not in a town.
        /// </summary>
        /// <returns></returns>
        private List<Location> GetPlayersCurrentMapLocation()
		{
			// Returns the town at the player's coordinates if there is one, followed by the map
			// location there, so the list has one or two entries.
			List<Location> l = new List<Location> ();
            var this_hex = world.GetTown(player.currentLocation.x, player.currentLocation.y);
			if (this_hex != null) {
				l.Add(this_hex);
			}
			l.Add(world.GetLocationAtCoordinates (player.currentLocation.x, player.currentLocation.y));
			return l;
		}

        public void UpdateFogBuff()
        {
        // Indoors or in a dungeon fog never applies. Outdoors the buff follows whether the
        // player's map hex carries a fog effect.
        if (!player.currentLocation.isOutside || player.IsInDungeon())
        {
            player.RemoveBuffByType(BuffType.Fog);
        }
        else
        
        {
            var mapPos =  world.locationDictionary[player.currentLocation.Position];
            if (mapPos.mapEffects.OfType<MapEffectFog>().FirstOrDefault() != null)
            {
                player.AddBuff(new BuffFog()); }
            else
            {
                player.RemoveBuffByType(BuffType.Fog);
            }
        }
        
        }

        public bool IsMoonSchoolFull(School school)
        {
            // True when any moon boosts the given school.
            foreach (Moon moon in world.moons)
            {
                if (moon.schoolBoost == school) { return true; }
            }
            return false;
        }

        public void TravelToParentLocation()
        {
            
            // A lair is left through its dungeon. A top-level location leads to the hex map at the
            // same spot; any other location leads to its parent.
            if (player.currentLocation is Lair)
            {
                Dungeons.CurrentDungeon.Leave();
            }
            else
            {
                Location destination = player.currentLocation.ParentLocation;
                bool goToHexMap = false;
                if (destination == null)
                {
                    destination = player.currentLocation;
                    goToHexMap = true;
                }
                this.TravelTo(destination, goToHexMap, isPassingTime: true);
            }
        }

        public WorldDate GetETAForTravelToParentLocation(WorldDate startTime = null)
        {
            var currentLocation = player.currentLocation;
            // Uses the shared travel minutes without the traveler's speed, so it can differ from
            // what TravelTo actually charges.
            var destination = currentLocation.ParentLocation ?? currentLocation.GetTopLevelLocation();
            var travelMinutes = GetTravelMinutesCommon(currentLocation, destination);
            return (startTime ?? Now).AddMinutes(travelMinutes);
        }
        #endregion

        #region Currency

        /// <summary>
        /// Counts only gold carried in the player's inventory.
        /// </summary>
        public int TotalGold()
        {
            return player.inventory.Gold;
        }

        public bool SpendPockets(int goldamount, SpendDetails extraDetails, bool canUseTreasury = false, bool showFloaty = true)
        {
            return Spend(goldamount, extraDetails, canUseTreasury, useTreasuryFirst: false, showFloaty: showFloaty);
        }
        private bool Spend(int goldAmount, SpendDetails spendDetails, bool canUseTreasury, bool useTreasuryFirst, bool showFloaty)
        {
            // Checks only pocket gold. A shortfall broadcasts PlayerActionDenied and removes
            // nothing.
            if (player.inventory.Gold < goldAmount)
            {
                Messenger.Broadcast(Events.PlayerActionDenied);
                return false;
            }

            player.inventory.RemoveGold(goldAmount);
            this.CheckTutorial(Tutorial.Gold);
            LoggerEx.Log("Spent {0}", Tag.Gold(goldAmount));

            return true;
        }
        #endregion

        #region Consumables

        public void Eat(Food food)
        {
            int wellbeingChange = food.wellbeing;
            int nourishmentChange = food.nourishment;

            // Expired food gives no wellbeing and half the nourishment by integer division (7
            // becomes 3), and on a d3 roll of 2 or less the player gets Nausea.
            if (food.IsExpired())
            {
                wellbeingChange = 0;
                nourishmentChange = food.nourishment / 2;
                if (utility.d3() <= 2)
                {
                    Buff buff = new Nausea(player, $"Ate rotten {food.GetName()}");
                    buff.source = this;
                    player.AddBuff(buff);
                }
            }

            player.Wellbeing += wellbeingChange;
            player.Hunger += nourishmentChange;
            player.TryExpireBuffs(true);
        }
        #endregion

        #region Misc
        public string GetAge(WorldDate d)
        {
            // Bands by whole years between now and the date: under 50 is Current, then 1st, 2nd
            // and 3rd for each 50 years, and 4th from 200. A negative difference is Current.
            int age = Now.Year - d.Year;
            if (age >= 50 && age < 100) { return "1st"; }
            if (age >= 100 && age < 150) { return "2nd"; }
            if (age >= 150 && age < 200) { return "3rd"; }
            if (age >= 200) { return "4th"; }
            return "Current";
        }

        public List<Building> GetValidBuildings(Location location, List<BuildingCategory> buildingTypes)
        {
            var result = new List<Building>();
            // A prototype is offered when its category is requested, the location lacks that
            // building type and its requirements are met. Callers receive clones.
            foreach (Building building in PlayerBuildableBuildings)
            {
                if (buildingTypes.Contains(building.buildingCategory)
                    && !location.BuildingAlreadyExists(building.GetType())
                    && building.RequirementsMet(location))
                {
                    result.Add(building.Clone());
                }
            }
            return result;
        }
        #endregion

        public List<Building> PlayerBuildableBuildings
        {
            get
            {
                if (playerBuildableBuildings == null)
                    { playerBuildableBuildings = GetBuildableBuildingsList(); }
                return playerBuildableBuildings;
            }
        }

        public WorldDate StartWorldDate
        {
            get
            {
                return world?.startDate;
            }
        }

        public void AddTrackedCharacter(Character character)
        {
            // The add and remove methods below keep the list free of duplicates and ignore unknown
            // characters.
            if (!trackedCharacters.Contains(character))
            {
                trackedCharacters.Add(character);
            }
        }

        public void RemoveTrackedCharacter(Character character)
        {
            if (trackedCharacters.Contains(character))
            {
                trackedCharacters.Remove(character);
            }
        }

        public async Task AttackRival(string familyGuid, string difficultyGuid, string terrainGuid, Character rival)
        {
            // The battle runs under a child of the game context with the rival set as primary
            // target.
            var context = Instance.ownerContext.CreateChildContext("Combat Start");
            await context.Set<ValueFunctionTargetPrimaryRival>(rival);
            await SpawnBattle(BattleFamily.Create(familyGuid), BattleDifficulties.GetTemplate(difficultyGuid), BattleTerrain.Create(terrainGuid), patrol: null, context);
                    
        }

        public void AttackCharacter(Character character)
        {
            // Fire-and-forget with logged exceptions, using the rival's family with the easy
            // difficulty and town terrain templates.
            AttackRival(character.GetRivalFamilyGuid(), "easy", "terrain_town", character).DLogMultithreadedExceptions();
        }

        public void DuelCharacter(Character character) => AttackCharacter(character);

        public async Task SpawnBattle(BattlePlan plan)
        {
            // A null plan sends nulls for every part of the battle.
            await SpawnBattle(plan?.family, plan?.difficulty, plan?.terrain, plan?.patrol);
        }

        public async Task SpawnBattle(string familyGuid, string difficultyGuid, string terrainGuid)
        { 
            await SpawnBattle(BattleFamily.Create(familyGuid), BattleDifficulties.GetTemplate(difficultyGuid), BattleTerrain.Create(terrainGuid), patrol: null).DLogMultithreadedExceptions();
        }

        public async Task SpawnBattle(BattleFamily family, BattleDifficulty difficulty, BattleTerrain terrain, Patrol patrol, Archmage.DataStructure.Context context = null)
        {
            // Fades out, remembers and closes the current HUD scene, loads Combat on top, launches
            // the battle with or without a context, then fades back in.
            var transition = await Archmage.UI.Transition.TransitionManager.StartTransition(Archmage.UI.Transition.Transition.FadeInOutBlack);

            HUDController.Instance.previousSceneName = HUDController.Instance.currentScene.sceneName;
            HUDController.Instance.currentScene.Close();

            await ApplicationMaster.Instance.StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Combat")).ToAsync();

            if (context != null)
                await Combat.SceneCombat.LaunchBattle(family, difficulty, terrain, patrol, context).DLogMultithreadedExceptions();
            else
                await Combat.SceneCombat.LaunchBattle(family, difficulty, terrain, patrol).DLogMultithreadedExceptions();

            await transition.TransitionOut();
        }

        public async Task FinishLeaveBattle(Combat.BattleResult battleResult)
        {
            // A dungeon handles the battle result first, then Main is reloaded and the saved scene
            // setup restored.
            if (Dungeons.CurrentDungeon != null)
                { Dungeons.CurrentDungeon.PostBattle(battleResult); }

            await ApplicationMaster.Instance.StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Main")).ToAsync().DLogMultithreadedExceptions();
            HUDController.Instance.currentScene = null;
            HUDController.Instance.previousSceneName = "Combat";
            await HUDController.Instance.ChangeSceneSetup(sceneSetup).ToAsync().DLogMultithreadedExceptions();

            // Travels to the current location to rebuild the scene and pass time, then fires
            // leave-combat quest triggers and location audio.
            this.TravelTo(player.currentLocation, goToHexMap: false, isPassingTime: true);
            QuestSystem.Instance.ProcessTriggers(TriggerType.OnLeaveCombat);
            Messenger<Location>.Broadcast(Events.PlayLocationAudio, player.currentLocation);
        }

        public Race GetRace(RaceType raceType)
        {
            // A race missing from the world is created, given a population multiplier of 0 and
            // stored, so later calls return that same instance after error 340 is logged.
            if (!world.races.ContainsKey(raceType))
            {
                Race temp = Race.GenerateByType(raceType);
                temp.populationMultiplier = 0;
                world.races[raceType] = temp;
                DLogger.Error(340, $"Tried to get the race instance of {raceType}, which doesn't exist in this world. Creating and adding it in so it can be used properly, but setting its population multiplier to 0.", Defiance.ErrorSeverity.Unexpected, Defiance.ProcessTag.Races);
            }
            return world.races[raceType];
        }

        public static Game CreateTestGameInstance()
        {
            // Builds a minimal game with a fixed date and a seeded generator, registers it before
            // touching stats, and marks it started so queued actions run at once.
            var game = new Game();
            game.player = new Player();
            game.player.inventory = new InventoryPlayer(game.player);
            game.world = new World();
            game.world.now = new WorldDate(10270, 12, 8, 16, 0);
            Game.InitializeGlobalRNGs(utility.NewRandom("DevTestSeed"));

            Game.SetGameInstance(game);
            var stats = game.player.GetStats();
            stats.SetStat(Stat.Arcane, 10);
            stats.SetStat(Stat.Fire, 10);
            stats.SetStat(Stat.Ice, 10);
            stats.SetStat(Stat.Storm, 10);
            stats.SetStat(Stat.Earth, 10);
            stats.SetStat(Stat.MaxHP, 10000);
            game.player.HP = 10000;

            game.passiveReadingList = new PassiveReadingList();
            game.hasGameStarted = true;
            game.InitializeContextChain().Wait();
            game.player.statExp = new StatExpManager(game.player);
            Spells.HookUpPlayer(game.player).Wait();
            return game;
        }

        public Character GetRandomPersonFromAnyTown()
        {
            // Picks a random town, then a person there by age weighting. The next method leaves
            // out the given town.
            return utility.ChooseOne(world.towns).GetRandomPersonByAge();
        }

        public Character GetRandomPersonButNotFromThisTown(Town t)
        {
            return utility.ChooseOne(world.towns.Where(x => x != t).ToList()).GetRandomPersonByAge();
        }

        public List<Character> PersonsOfInterest()
        {
            return new List<Character>();
        }

        /// <summary>
        /// Writes every town's and lair's state plus the log copy to GameState.txt in the working
        /// directory. logCopy must be set.
        /// </summary>
        public void DumpState()
        {
            StringBuilder strb = new StringBuilder();
            foreach (Town town in world.towns)
            {
                strb.Append("\n" + town.OutputState()); ;
            }

            foreach (Lair l in world.lairs)
            {
                strb.Append("\n" + l.Output());
            }

            strb.Append("\n\n+++++++++++++++++++++++++++++ Log +++++++++++++++++++++++++++++++++++++++++++++++++");

            strb.Append(logCopy.ToString());

            Debug.Log("File written.");
            System.IO.File.WriteAllText("GameState.txt", strb.ToString());
        }

        #region UI extensions
        public List<RaycastResult> GetEventSystemRaycastResults()
        {
            // Raycasts every UI element under the mouse using the current event system.
            PointerEventData eventData = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition
            };
            List<RaycastResult> raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);
            return raycastResults;
        }

        /// <summary>
        /// True when any UI hit under the mouse is on the given layer.
        /// </summary>
        public bool IsLayerBlocking(Layer layer)
        {
            foreach (var r in GetEventSystemRaycastResults())
            {
                if (r.gameObject.layer == (int)layer)
                { 
                    return true; 
                }
            }
            return false;
        }
        #endregion

        #region User Input
        public Character GetHero()
        {
            return GetHeroes(utility.random, 1).FirstOrDefault();
        }

        /// <summary>
        /// Up to number weighted draws from the heroes in reach. Draws that return null are
        /// skipped, so the result may be shorter.
        /// </summary>
        public List<Character> GetHeroes(System.Random random, int number)
        {
            var result = new List<Character>();
            var heroes = GetHerosInArea();
            for (int i = 0; i < number; i++)
            {
                var hero = utility.TakeOneWeighted(random, heroes);
                if (hero != null)
                    result.Add(hero);
            }
            return result;
        }

        private List<Character> GetHerosInArea()
        {
            int retireMonths = 6;
            var result = new List<Character>();
            foreach (Character hero in heros)
            {
                float hours = SimulatableExtensions.GetTimeSinceVisited(hero).InPartialHours;
                // A hero qualifies after 6 or more months without a visit, with no location, or
                // when the path weight from the player is at most the hours since their last
                // visit.
                if (SimulatableExtensions.GetTimeSinceVisited(hero).InMonths >= retireMonths || hero.currentLocation == null)
                {
                    AddHero(hero, result, hours);
                }
                else if (world.CalculateWeightOfPath(player.currentLocation, hero.currentLocation) <= hours)
                {
                    AddHero(hero, result, hours);
                }
            }
            DLogger.Log($"{result.Count} hero options", Defiance.ProcessTag.Heroes);
            return result;
        }

        /// <summary>
        /// Keeps the list sorted by hours since the last visit. For example, with entries at 3 and
        /// 10 hours, a hero at 5 hours goes in at index 1.
        /// </summary>
        private void AddHero(Character hero, List<Character> heroes, float hours)
        {
            int index;
            if (heroes.Count > 0)
            {
                index = heroes.FindIndex(0, h => SimulatableExtensions.GetTimeSinceVisited(h).InPartialHours >= hours);
                if (index < 0) { index = heroes.Count; }
            }
            else { index = 0; }
            heroes.Insert(index, hero);
        }
        #endregion

        #region HUD.cs
        public (bool, string) IsAbleToSave()
        {
            string message = null;
            bool value = true;

            
            // The first blocking reason wins: battle, then encounter, then an open event card.
            if (Game.Instance.sceneSetup == SceneSetup.InsideBattle)
            {
                message = "You can't save the game in battle!";
            }
            else if (Game.Instance.sceneSetup == SceneSetup.InsideEncounter)
            {
                message = "You can't save the game in an encounter!";
            }
            else if (EventCardManager.IsCardActive)
            {
                message = "You can't save the game with an event card up!";
            }
            if (message != null)
                { value = false; }
            return (value, message);
        }

        public void TrySaveWithoutQuitting()
        {
            var saveable = IsAbleToSave();
            if (!saveable.Item1)
            {
                Game.Instance.Notice($"{saveable.Item2}");
                return;
            }

            ManualSave();
        }

        public void TrySaveAndQuit()
        {
            var saveable = IsAbleToSave();
            // When saving is blocked, quitting still offers to leave without saving, with the
            // reason shown first.
            if (!saveable.Item1)
            {
                QuitWithoutSaving(saveable.Item2);
                return;
            }
            DoSaveAndQuit();
        }

        public void QuitWithoutSaving(string additionalMessage = null)
        {
            string message = "Quit without saving?";
            if(!string.IsNullOrWhiteSpace(additionalMessage))
            {
                message = additionalMessage + "\n" + message;
            }
            // Confirming returns to the title screen and then stores the user's settings if the
            // settings window exists.
            ApplicationMaster.Instance.ShowWarningMessage(message,
                onConfirm: () => 
                { 
                    ApplicationMaster.Instance.ReturnToTitleScreen();
                    if (WindowSettings.instance != null)
                    {
                        WindowSettings.instance.ConfirmSettings(); // To save the user's settings to disk
                    }
                }
            );
        }

        private void DoSaveAndQuit()
        {
            var loadActions = new LoadActionQueue();

            // Save steps are queued first and the return to title is added after them, so it runs
            // once the save steps are done.
            GameSaveSystems.GameSaver.Save(loadActions, Instance, ApplicationMaster.Instance.persistentSavePath, AutoSaveFolderName);

            loadActions.Add(ApplicationMaster.Instance.ReturnToTitleScreen, "Returning to Title Screen");

            ApplicationMaster.Instance.DoLoadingScreen(loadActions, LoadingType.RandomImages).DLogMultithreadedExceptions();
        }
        #endregion
        #region Save/Load

        public void Autosave()
        {
            // Quietly skips when autosave is off or any save is running. Otherwise it writes to
            // the world's fixed autosave folder.
            if (!ApplicationMaster.Instance.Settings.autosave)
                { return; }

            if (ApplicationMaster.isSaving || Defiance.SaveSystem.SaveSystem.IsAnyThreadSaving)
                { return; }

            Player.Log($"Autosave Started.");

            Save(Instance.AutoSaveFolderName);

        }

        /// <summary>
        /// async void wrapper: callers cannot await it, and failures are only logged.
        /// </summary>
        public async void Save(string folderName = "")
        {
            await SaveAsync(folderName).DLogMultithreadedExceptions();
        }

        private async Task SaveAsync(string folderName = "")
        {
            // An empty or blank name falls back to the default folder, and a save already running
            // is refused with a notice.
            if (string.IsNullOrWhiteSpace(folderName))
            {
                folderName = "Archmage";
            }

            if (ApplicationMaster.isSaving || Defiance.SaveSystem.SaveSystem.IsAnyThreadSaving)
            {
                NoticeNonBlocking($"Cannot save when we are already saving.");
                return;
            }

            using (DLogger.Track("Saving.", Defiance.ProcessTag.SaveSystem))
            {
                var loadActions = new LoadActionQueue();
                GameSaveSystems.GameSaver.Save(loadActions, this, ApplicationMaster.Instance.persistentSavePath, folderName);
                await loadActions.TryRunLoadActions();
            }
        }

        public void ManualSave()
        {
            WindowConfirmDialog saveWindow = ApplicationMaster.Instance.ShowWarningMessage("Saving in Progress", null, null, false);

            LoggerEx.Log("Started a manual save, currently in progress");

            // Three handlers are added on each manual save: a log line, a completion notice and
            // hiding the progress window. The save goes to a timestamped folder.
            GameSaveSystems.GameSaver.OnAfterSaving += () =>
            {
                LoggerEx.Log("Completed a manual save");
            };

            GameSaveSystems.GameSaver.OnAfterSaving += () =>
            {
                NoticeNonBlocking($"Save complete.");
            };

            GameSaveSystems.GameSaver.OnAfterSaving += saveWindow.Hide;

            Save(GameSaveSystem.GetTimestampedFoldername());
        }
        #endregion

#region Logging & Networking Functions
        public static bool IsNotConstructable()
        {
            // True while the application is loading.
            if (ApplicationMaster.isLoading)
            { return true; }

            return false;
        }
        #endregion

        /// <summary>
        /// One shared gem instance per listed kind, built once for the whole program.
        /// </summary>
        public static readonly Dictionary<Gems, Gem> gemList = new Dictionary<Gems, Gem>
        {
            { Gems.Amethyst, new Amethyst() },
            { Gems.Aquamarine, new Aquamarine() },
            { Gems.BlackPearl, new BlackPearl() },
            { Gems.Emerald, new Emerald() },
            { Gems.FireOpal, new FireOpal() },
            { Gems.Garnet, new Garnet() },
            { Gems.Moonstone, new Moonstone() },
            { Gems.Pearl, new Pearl() },
            { Gems.PinkDiamond, new PinkDiamond() },
            { Gems.PinkTopaz, new PinkTopaz() },
            { Gems.RedDiamond, new RedDiamond() },
            { Gems.Ruby, new Ruby() },
            { Gems.Sapphire, new Sapphire() },
            { Gems.Topaz, new Topaz() },
            { Gems.Turquoise, new Turquoise() },
            { Gems.WhiteDiamond, new WhiteDiamond() },
        };

        public void UpdateSceneSetup(SceneSetup sceneSetup)
        {
            // The field is updated before the scene-change event is dispatched, and the call
            // blocks until the dispatch finishes.
            this.sceneSetup = sceneSetup;
            Archmage.GameEvaluates.EventSceneSetupChanged.Dispatch(this, sceneSetup.ToString()).Wait();
        }

        public bool IsWorldBlocked()
        {
            // The world counts as blocked while an event card, the settings window or an encounter
            // is open.
            if (EventCardManager.IsCardActive)
            {
                return true;
            }

            if (WindowSettings.instance != null && WindowSettings.instance.IsOpen)
            {
                return true;
            }

            if (sceneSetup == SceneSetup.InsideEncounter)
            {
                return true;
            }

            return false;
        }

        public static Stat GetStatFromSchool(School school)
        {
            // Maps each school to the stat of the same name, and anything else to None. The next
            // method is the inverse.
            return school switch
            {
                School.Fire => Stat.Fire,
                School.Ice => Stat.Ice,
                School.Storm => Stat.Storm,
                School.Earth => Stat.Earth,
                School.Arcane => Stat.Arcane,
                School.None => Stat.None,
                _ => Stat.None
            };
        }

        public static School GetSchoolFromStat(Stat stat)
        {
            return stat switch
            {
                Stat.Fire => School.Fire,
                Stat.Ice => School.Ice,
                Stat.Storm => School.Storm,
                Stat.Earth => School.Earth,
                Stat.Arcane => School.Arcane,
                Stat.None => School.None,
                _ => School.None
            };
        }

        #region Saving
        /// <summary>
        /// Save row for a Game. Linked objects are stored as the row ids their own CreateDataRow
        /// returns, and simple values are copied in directly.
        /// </summary>
        public class DataRow : Defiance.SaveSystem.BaseDataRow
        {
            public ulong WorldID;
            public ulong player;
            public ulong worldQuestSources;
            public ulong knowledgeManager;
            public ulong letterManager;
            public ulong passiveReadingList;
            public ulong subjectKnowledgeManager;
            public ulong CurrentNPC;
            public ulong facts;
            public ulong relativeCharacter;
            public ulong ledger;
            public ulong questSystem;
            public List<ulong> upcomingEvents = new List<ulong>();
            public ConcurrentId gameInstanceIdGetter;
            public List<ulong> trackedCharacters = new List<ulong>();
            public List<ulong> heros = new List<ulong>();
            public List<ulong> historicalCharacters = new List<ulong>();
            public List<ulong> history = new List<ulong>();
            public List<ulong> patrols = new List<ulong>();
            public List<ulong> npcPatrols = new List<ulong>();
            public List<ulong> cullables = new List<ulong>();
            public MeasureCumulativePlayTime measureCumulativePlayTime;
            public Dictionary<EnemyType, int> loreLevels = new Dictionary<EnemyType, int>();
            public Dictionary<EnemyType, int> tempLoreLevels = new Dictionary<EnemyType, int>();
            public Dictionary<Tutorial, bool> tutorialsSeen = new Dictionary<Tutorial, bool>();
            public List<ulong> notificationSettings = new List<ulong>();
            [Obsolete]
            public List<ulong> iconList = new List<ulong>();
            public string playerNotes;
            public DateTime worldCreationTime;
            public string logCopy;
            public List<int> usedEncounters = new List<int>();
            public string folderName;

            public List<ulong> recentPrisoners = new List<ulong>();
            public List<ulong> buffManagers = new List<ulong>();
            public List<ulong> inventories = new List<ulong>();
            /// <summary>
            /// Declares true as the default for serializers that honour DefaultValueAttribute.
            /// </summary>
            [System.ComponentModel.DefaultValue(true)]
            public bool characterCreation = true;
            [System.ComponentModel.DefaultValue(true)]
            public bool devNote = true;
            public InputType inputType;
            public SceneSetup sceneSetup;
            public DataRow()
            {
                // Each row takes a new id from the save system at construction.
                id = GameSaveSystem.GetNextId();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Registers the new instance at once, so rows rebuilt later can reach it through
                // Game.Instance. Only plain values are copied here; linked objects arrive in
                // FillReference.
                var instance = new Game();

                Game.SetGameInstance(instance);

                instance.gameInstanceIdGetter = this.gameInstanceIdGetter;
                instance.folderName = this.folderName;
                instance.measureCumulativePlayTime = this.measureCumulativePlayTime;
                instance.loreLevels = this.loreLevels;
                instance.tempLoreLevels = this.tempLoreLevels;
                instance.tutorialsSeen = this.tutorialsSeen;
	            instance.characterCreation = this.characterCreation;
                instance.devNote = this.devNote;
                instance.worldCreationTime = this.worldCreationTime;
                instance.inputType = this.inputType;
                instance.sceneSetup = this.sceneSetup;
                if (this.logCopy != null)
                {
                    instance.logCopy = new StringBuilder(this.logCopy.DecodeBase64AndUnzip());
                }
                instance.usedEncounters = this.usedEncounters;
                instance.playerNotes = this.playerNotes;
                return instance;
            }
        }

        public virtual ulong CreateDataRow()
        {
            // An object already saved in this pass returns its existing id. The row is registered
            // before any child is saved, so references back to the game resolve to this id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            #region Shallow copy
            // Child saves work from copies of the lists, so a list changing during a child's
            // CreateDataRow does not break these loops.
            var worldUpcomingEvents = new List<Schedulable>(upcomingEvents);
            var worldTrackedCharacters = new List<Character>(trackedCharacters);
            var worldHeros = new List<Character>(heros);
            var worldNotificationSettings = new List<NotificationSetting>(notificationSettings);
            var worldHistoricalCharacters = new List<GreatPerson>(historicalCharacters);
            var worldHistory = new List<SimEvent>(history);
            var worldPatrols = new List<Patrol>(patrols);
            var worldNpcPatrols = new List<Character>(npcPatrols);
            var worldCullables = new List<ICullable>(cullables);
            var worldRecentPrisoners = new List<Prisoner>(recentPrisoners);
            #endregion

            #region Shallow ops
            foreach (ISaveable schedulable in worldUpcomingEvents)
            {
                row.upcomingEvents.Add(schedulable.CreateDataRow());
            }
            foreach (ISaveable trackedCharacter in worldTrackedCharacters)
            {
                row.trackedCharacters.Add(trackedCharacter.CreateDataRow());
            }
            foreach (ISaveable hero in worldHeros)
            {
                row.heros.Add(hero.CreateDataRow());
            }
            foreach (ISaveable historicalCharacter in worldHistoricalCharacters)
            {
                row.historicalCharacters.Add(historicalCharacter.CreateDataRow());
            }
            foreach (ISaveable simEvent in worldHistory)
            {
                row.history.Add(simEvent.CreateDataRow());
            }
            foreach (ISaveable patrol in worldPatrols)
            {
                row.patrols.Add(patrol.CreateDataRow());
            }
            foreach (ISaveable npcPatrol in worldNpcPatrols)
            {
                row.npcPatrols.Add(npcPatrol.CreateDataRow());
            }
            foreach (ISaveable cullable in worldCullables)
            {
                row.cullables.Add(cullable.CreateDataRow());
            }
            foreach (ISaveable notificationSetting in worldNotificationSettings)
            {
                row.notificationSettings.Add(notificationSetting.CreateDataRow());
            }
            foreach (ISaveable prisoner in worldRecentPrisoners)
            {
                row.recentPrisoners.Add(prisoner.CreateDataRow());
            }
            // Buff managers and inventories come from their global registries and are saved with
            // the game.
            foreach (ISaveable buffManager in new List<BuffManager>(Archmage.BuffSystem.BuffManagers.GetBuffManagers()))
            {
                row.buffManagers.Add(buffManager.CreateDataRow());
            }

            foreach (ISaveable inv in new List<Inventory>(Inventories.GetInventories()))
            {
                row.inventories.Add(inv.CreateDataRow());
            }
            #endregion

            #region References
            // A missing reference is stored as id 0.
            row.WorldID = world?.CreateDataRow() ?? 0;
            row.player = player?.CreateDataRow() ?? 0;
            row.worldQuestSources = worldQuestSources?.CreateDataRow() ?? 0;
            row.knowledgeManager = knowledgeManager?.CreateDataRow() ?? 0;
            row.letterManager = letterManager?.CreateDataRow() ?? 0;
            row.passiveReadingList = passiveReadingList?.CreateDataRow() ?? 0;
            row.subjectKnowledgeManager = subjectKnowledgeManager?.CreateDataRow() ?? 0;
            row.facts = facts?.CreateDataRow() ?? 0;
            row.relativeCharacter = relativeCharacter?.CreateDataRow() ?? 0;
            row.ledger = ledger?.CreateDataRow() ?? 0;
            row.questSystem = questSystem?.CreateDataRow() ?? 0;
            row.gameInstanceIdGetter = gameInstanceIdGetter;
            row.folderName = folderName;
            row.measureCumulativePlayTime = measureCumulativePlayTime;
            row.loreLevels = loreLevels;
            row.tempLoreLevels = tempLoreLevels;
            row.tutorialsSeen = tutorialsSeen;
            // The log copy is zipped and base64-encoded, the reverse of the decoding in Extract.
            row.logCopy = logCopy?.ToString().ZipAndEncodeBase64();
            row.characterCreation = characterCreation;
            row.devNote = devNote;
            row.worldCreationTime = worldCreationTime;
            row.inputType = inputType;
            row.sceneSetup = sceneSetup;
            row.usedEncounters = usedEncounters;
            row.playerNotes = playerNotes;
            #endregion
            return row.id;
        }

        public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            // Entries are appended to the lists that were empty after Extract. Ids that resolve to
            // another type come back as null through the as casts.
            var dataRow = row as DataRow;
        
            #region References
            foreach (ulong schedulable in dataRow.upcomingEvents)
            {
                upcomingEvents.Add(GameSaveSystem.GetById(schedulable) as Schedulable);
            }
            foreach (ulong trackedCharacter in dataRow.trackedCharacters)
            {
                trackedCharacters.Add(GameSaveSystem.GetById(trackedCharacter) as Character);
            }
            foreach (ulong hero in dataRow.heros)
            {
                heros.Add(GameSaveSystem.GetById(hero) as Character);
            }
            foreach (ulong historicalCharacter in dataRow.historicalCharacters)
            {
                historicalCharacters.Add(GameSaveSystem.GetById(historicalCharacter) as GreatPerson);
            }
            foreach (ulong simEvent in dataRow.history)
            {
                history.Add(GameSaveSystem.GetById(simEvent) as SimEvent);
            }
            foreach (ulong patrol in dataRow.patrols)
            {
                patrols.Add(GameSaveSystem.GetById(patrol) as Patrol);
            }
            foreach (ulong npcPatrol in dataRow.npcPatrols)
            {
                npcPatrols.Add(GameSaveSystem.GetById(npcPatrol) as Character);
            }
            foreach (ulong cullable in dataRow.cullables)
            {
                cullables.Add(GameSaveSystem.GetById(cullable) as ICullable);
            }
            foreach (ulong notificationSetting in dataRow.notificationSettings)
            {
                notificationSettings.Add(GameSaveSystem.GetById(notificationSetting) as NotificationSetting);
            }
            foreach (ulong prisoner in dataRow.recentPrisoners)
            {
                recentPrisoners.Add(GameSaveSystem.GetById(prisoner) as Prisoner);
            }
            // Buff managers and inventories are registered back into their global registries, not
            // stored on the game.
            foreach (ulong buffManager in dataRow.buffManagers)
            {
                Archmage.BuffSystem.BuffManagers.AddBuffManager(GameSaveSystem.GetById(buffManager) as BuffManager);
            }
            foreach (ulong inventory in dataRow.inventories)
            {
                Inventories.AddInventory(GameSaveSystem.GetById(inventory) as Inventory);
            }

            world = GameSaveSystem.GetById(dataRow.WorldID) as World;
            player = GameSaveSystem.GetById(dataRow.player) as Player;
            worldQuestSources = GameSaveSystem.GetById(dataRow.worldQuestSources) as QuestSourceList;
            knowledgeManager = GameSaveSystem.GetById(dataRow.knowledgeManager) as KnowledgeManager;
            letterManager = GameSaveSystem.GetById(dataRow.letterManager) as LetterManager;
            passiveReadingList = GameSaveSystem.GetById(dataRow.passiveReadingList) as PassiveReadingList;
            subjectKnowledgeManager = GameSaveSystem.GetById(dataRow.subjectKnowledgeManager) as SubjectKnowledgeManager;
            facts = GameSaveSystem.GetById(dataRow.facts) as Facts;
            relativeCharacter = GameSaveSystem.GetById(dataRow.relativeCharacter) as Character;
            ledger = GameSaveSystem.GetById(dataRow.ledger) as Ledger;
            questSystem = GameSaveSystem.GetById(dataRow.questSystem) as QuestSystem;
            #endregion
        }
        #endregion
    }
}
