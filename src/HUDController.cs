/*
 * Drives the game's heads-up display as a Unity component: it keeps the health, stamina,
 * wellbeing, gold and date readouts in step with the player, opens and closes the HUD's panels,
 * and cross-fades two background images. Most requests arrive as global Messenger broadcasts or
 * player events. OnEnable subscribes to them and OnDisable removes them again, one for one. Scene
 * changes go through ChangeSceneSetup, whose coroutine loads the Unity scene, finds the matching
 * Scene component, rebuilds the UI through UpdateAllUIToMatchGameState and then fires quest
 * triggers. Other code queues hex map or side menu refreshes with QueueUpdates, and Update drains
 * that queue each frame after the current scene's own update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Archmage;
using Archmage.ChunkyMageTower;
using Archmage.Combat.UI;
using Archmage.Creatures;
using Archmage.Legacy;
using Archmage.Stats;
using Archmage.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Defiance;
using QFSW.QC;
using Sequencer = Defiance.Sequencer;
using TMPro;
using UnityEngine.EventSystems;

namespace Archmage
{
    /// <summary>
    /// Must sit on the HUD's root object. Awake looks up panels among this object's children by
    /// custom tag, and the static SetActive at the end toggles this same object.
    /// </summary>
    public class HUDController : MonoBehaviour
    {
        /// <summary>
        /// Global access point, set in Awake. It is null until a HUD has woken, and the static
        /// helpers QueueUpdates and SetActive then return without doing anything.
        /// </summary>
        public static HUDController Instance => instance;
        private static HUDController instance;
        public event Action<SceneSetup> OnSceneChanged;
        /// <summary>
        /// Pending refresh requests. QueueUpdates adds each kind at most once, and RunUIUpdates
        /// runs them in list order and then empties the list.
        /// </summary>
        private List<UIUpdate> uiUpdates = new List<UIUpdate>();

        /// <summary>
        /// Raised when either phase of LoadSceneSetup throws. Handlers stay attached after a failed
        /// load and are cleared only when a load finishes without an exception.
        /// </summary>
        public event Action<Exception> OnExceptionDuringLoadSceneSetup;
        /// <summary>
        /// One-shot event. LoadSceneSetup invokes it after the new scene is initialized and the UI
        /// rebuilt, then sets it to null, so a subscriber must subscribe again for each scene
        /// change.
        /// </summary>
        public event Action LoadSceneSetupComplete;

        /// <summary>
        /// Reads the game's recorded setup rather than the hex map object. It returns true as soon
        /// as ChangeSceneSetup has switched to HexMap, before loading finishes.
        /// </summary>
        public bool			IsHexMapShowing					=>		Game.Instance.sceneSetup == SceneSetup.HexMap;

        public GameObject	DungeonMinimapGO;
        public GameObject	FXOverlayGo;
        [HideInInspector] public MenuManager	menuManager;
        /// <summary>
        /// Null from the start of a scene change until LoadSceneSetup finds the new Scene; during
        /// that time Update skips the scene and the queued UI work. RefreshDarkenedHUD and
        /// UpdateAllUIToMatchGameState both need it to be set.
        /// </summary>
        public Scene				currentScene;
        /// <summary>
        /// Name of the scene closed last. While it is null or empty, LoadSceneSetup waits two
        /// seconds before loading.
        /// </summary>
        public string				previousSceneName;
        [SerializeField, GetByTag("SpellSelector")] private SpellSidebar spellSidebar;

        /// <summary>
        /// The two background layers that SetBackground cross-fades. A holds the current image and
        /// B carries the previous one while it fades out.
        /// </summary>
        Image							backgroundA;
        Image							backgroundB;
        private SceneHexMap			sceneHexMap;
        public HexMapUI				hexMapUI;
        public GameObject			ErrorRestartGo;
        public GameObject			CalendarParentGo;
        public WritingUI			writingPanel;
        public KnowledgeSelectorUI	knowledgeSelectorUI;
        public GameObject			PassTimeGo;
        Animator					mapButtonAnimator;
        public Image				staminaFillImage;
        public Image				healthFillImage;
        public Image				wellbeingFillImage;
        public EncounterManagerUI	encounterManagerUI;
        /// <summary>
        /// Reads WindowConversation's static instance on every access, so each trade and
        /// conversation helper below needs that window to exist when it is called.
        /// </summary>
        public WindowConversation	windowConversation		=>		WindowConversation.instance;
        public HoverToolTip			staminaTooltip;
        public HoverToolTip			healthTooltip;
        public HoverToolTip			wellbeingTooltip;
        private GameObject			locationTitle;
        public TextMeshProUGUI		locationTitleText;
        public GameObject			DungeonMapGo;
        public GameObject			dungeonUpArrow;
        public GameObject			dungeonDownArrow;

        protected TMP_Text			timeText;
        protected TMP_Text			goldText;
        protected TMP_Text			healthTxt;
        protected TMP_Text			staminaTxt;
        protected TMP_Text			wellbeingTxt;
        private StudyBox			studyBox;
        private WindowCommissionSlider commissionSlider;
        private IntensiveStudyUI	intensiveStudyUI;
        private FilteredItemPicker	itemPicker;
        public WorldGenSummaryScreen worldGenSummaryScreen;

        public  UIFloatingTextTemplates		playerUIFloatingTextSettings;
        public  UIFloatingTextTemplates		enemyUIFloatingTextSettings;

        private GameObject					darkenImagePanel;
        [System.NonSerialized]
        public  WindowDescription			windowDescription;
        [System.NonSerialized]
        public GameObject mapTargetingPrompt;

        [System.NonSerialized] public TMP_Text mapTargetingText;
        private GameObject townStats;
        /// <summary>
        /// Created lazily by GetMountCreatureList. It is destroyed by OnDisable, or when the
        /// player's last creature is removed.
        /// </summary>
        private WindowCreatureList windowCreatureList;


        /// <summary>
        /// Runs before OnEnable, so the references the message handlers use are resolved before any
        /// subscription exists. GetComponentInChildren is called with true so that inactive
        /// children are found as well.
        /// </summary>
        void Awake()
        {
            instance = this;
            healthTxt       = gameObject.GetChildByCustomTag<TMP_Text>("HealthText");
            staminaTxt      = gameObject.GetChildByCustomTag<TMP_Text>("StaminaText");
            wellbeingTxt    = gameObject.GetChildByCustomTag<TMP_Text>("WellbeingText");
            goldText		= gameObject.GetChildByCustomTag<TMP_Text>("GoldText");
            timeText        = gameObject.GetChildByCustomTag<TMP_Text>("DateText");
            sceneHexMap		= gameObject.GetSceneGameObjectByCustomTag<SceneHexMap>("SceneHexMap");
            hexMapUI        = gameObject.GetComponentInChildren<HexMapUI>(true);
            studyBox        = GetComponentInChildren<StudyBox>(true);
            commissionSlider= GetComponentInChildren<WindowCommissionSlider>(true);
            windowDescription = GetComponentInChildren<WindowDescription>(true); // Also initializes singleton.
            encounterManagerUI	= GetComponentInChildren<EncounterManagerUI>(true);
            menuManager    = GetComponentInChildren<MenuManager>(true);
            mapButtonAnimator = gameObject.GetChildByCustomTag<Animator>("MapButton");
            darkenImagePanel    =   gameObject.GetChildByCustomTag("DarkenImagePanel");
            backgroundA     = gameObject.GetChildByCustomTag<Image>("BackgroundA", true);
            backgroundB     = gameObject.GetChildByCustomTag<Image>("BackgroundB", true);
            worldGenSummaryScreen = gameObject.GetChildByCustomTag<WorldGenSummaryScreen>("SummaryScreen");
            townStats			= gameObject.GetChildByCustomTag("TownStats");
            locationTitle		= gameObject.GetChildByCustomTag("LocationTitle");
            locationTitleText	= gameObject.GetChildByCustomTag<TextMeshProUGUI>("LocationTitleText");
            itemPicker			= gameObject.GetChildByCustomTag<FilteredItemPicker>("Filtered Item Picker");
            intensiveStudyUI	= gameObject.GetChildByCustomTag<IntensiveStudyUI>("Intensive Study UI");
            mapTargetingPrompt	= gameObject.GetChildByCustomTag("Map Targeting Prompt");
            mapTargetingText	= gameObject.GetChildByCustomTag<TMP_Text>("Map Targeting Text");
            studyBox            = GetComponentInChildren<StudyBox>(true);
            
            // Initialize runs only after menuManager has been looked up above, and it needs a
            // MenuManager among this object's children.
            menuManager.Initialize();
            // Both layers start active, empty and fully transparent. The first SetBackground call
            // therefore sees A's alpha below 1 and fades the new image in on A, instead of copying
            // to B.
            backgroundA.gameObject.SetActive(true);
            backgroundB.gameObject.SetActive(true);
            backgroundA.sprite = null;
            backgroundB.sprite = null;
            backgroundA.color = Color.clear;
            backgroundB.color = Color.clear;
        }

        /// <summary>
        /// Each subscription made here has a matching removal in OnDisable. A handler added here
        /// without that removal would stay attached after this HUD is disabled or destroyed.
        /// </summary>
        private void OnEnable()
        {
            Messenger<int, bool>.AddListener(Events.OnPlayerEarnGold,			    OnEarn);
            Messenger<int>.AddListener(Events.OnPlayerRemoveGold,					OnSpend);
            Messenger<float>.AddListener(Events.Soul,								OnSoul);
            Messenger<float>.AddListener(Events.Relationship,						OnRelationship);
            Messenger<float>.AddListener(Events.PlayerShieldAbsorb,					OnShieldAbsorb);
            Messenger.AddListener(Events.OnMiscast,									OnMiscast);
            Messenger.AddListener(Events.DoTorchAlienFX,							DoTorchAlienFX);
            Messenger.AddListener(Events.ToggleMap,									ToggleMap);
            Messenger.AddListener(Events.ShowDungeonMap,							ShowDungeonMap);
            Messenger.AddListener(Events.HideDungeonMap,							HideDungeonMap);
            Messenger.AddListener(Events.ShowDungeonMapUpArrow,						ShowDungeonUpArrow);
            Messenger.AddListener(Events.HideDungeonMapUpArrow,						HideDungeonUpArrow);
            Messenger.AddListener(Events.ShowDungeonMapDownArrow,					ShowDungeonDownArrow);
            Messenger.AddListener(Events.HideDungeonMapDownArrow,					HideDungeonDownArrow);
            Messenger.AddListener(Events.ShowDungeonMiniMap,						ShowDungeonMinimap);
            Messenger.AddListener(Events.HideDungeonMiniMap,						HideDungeonMinimap);
            Messenger<WritingType>.AddListener(Events.ShowWriting,					ShowWritingPanel);
            Messenger.AddListener(Events.HideWriting,								HideWritingPanel);
            Messenger<Action<Character, Relationship>>.AddListener(Events.ShowNPCSelector,	ShowNPCSelector);
            Messenger.AddListener(Events.HideNPCSelector,							HideNPCSelector);
            Messenger.AddListener(Events.CharacterSheet, ToggleTabCore);
            Messenger<Action<Knowledge>>.AddListener(Events.ShowKnowledgeSelector,	ShowKnowledgeSelector);
            Messenger.AddListener(Events.HideKnowledgeSelector,						HideKnowledgeSelector);
            Messenger.AddListener(Events.QuestLog,                                  ToggleTabQuest);
            Messenger.AddListener(Events.HideStudyBox,                              HideStudyBox);
            Messenger.AddListener(Events.ShowStudyBox,                              ShowStudyBox);
            Messenger.AddListener(Events.HideCommissionSlider,                      HideCommissionSlider);
            Messenger<CommissionRecipe, int, Action<int, CommissionRecipe>>.AddListener(Events.ShowCommissionSlider, ShowCommissionSlider);
            Messenger<Calendar>.AddListener(Events.ShowCalendar,                    ShowCalendarWindow);
            Messenger.AddListener(Events.ToggleCalendarWindow,						ToggleCalendarWindow);
            Messenger.AddListener(Events.HighlightMapButton,						HighlightMapButton);
            Messenger.AddListener(Events.ShowFxOverlay,								ShowFxOverlay);
            Messenger.AddListener(Events.HideFXOverlay,								HideFXOverlay);
            Messenger.AddListener(Events.ShowErrorRestartPanel,						ShowErrorRestartPanel);
            Messenger<string, float, Action<float>>.AddListener(Events.StartSliderTransfer, StartTransferSlider);
            Messenger.AddListener(Events.ToggleTimePassPanel,						TogglePassTimeButton);
            Messenger.AddListener(Events.ToggleMagicTab,							ToggleTabMagic);        // Added shortcut for ToggleSpellTab as well.
            Messenger.AddListener(Events.ToggleSpellTab,							ToggleTabMagic);
            Messenger<Book>.AddListener(Events.ShowIntensiveStudyPanel,				ShowIntensiveStudyPanel);
            Messenger.AddListener(Events.HideIntensiveStudyPanel,					HideIntensiveStudyPanel);
            // This class broadcasts UpdatePlayerStat itself from its buff and raw stat handlers,
            // so those changes reach PlayerStatChanged through this subscription.
            Messenger.AddListener(Events.UpdatePlayerStat,							PlayerStatChanged);
            Messenger<FilteredItemPickerData>.AddListener(Events.ShowFilteredItemPicker, ShowFilteredItemPicker);
            Messenger.AddListener(Events.HideFilteredItemPicker,					HideFilteredItemPicker);
            Messenger.AddListener(Events.RefreshDarkenedBackground,                 RefreshDarkenedHUD);

            // LegaciesUpdated is a static event on RivalLegacyManager, so it must be removed in
            // OnDisable or the manager keeps this component attached.
            RivalLegacyManager.LegaciesUpdated += OnRivalLegaciesUpdated;

            // Without a player, OnEnable stops here. Player listeners and the creature list are
            // then set up only on a later enable, since this method is the only caller of
            // AddPlayerListeners in this class.
            var player = Game.Instance?.player;
            if (player == null)
            {
                return;
            }

            AddPlayerListeners();
            
            // The creature list window is built only when the player already owns creatures. Each
            // creature gets a death handler, which OnDisable removes again.
            var creatures = player.GetCreatures();
            if (creatures.Count > 0)
            {
                var listUi = GetMountCreatureList();
                foreach (var creature in creatures)
                {
                    listUi.AddCreature(creature);
                    creature.OnDie += OnCreatureDie;
                }

                // After every creature is listed, the mounted one, if there is one, is marked in
                // the list.
                if (player.mountedCreature != null)
                {
                    listUi.MountCreature(player.mountedCreature);
                }
            }
        }

        /// <summary>
        /// Undoes OnEnable: it removes the Messenger handlers, detaches the creature death handlers
        /// and player listeners, destroys the creature list and leaves the rival legacy event.
        /// </summary>
        private void OnDisable()
        {
            Messenger<int, bool>.RemoveListener(Events.OnPlayerEarnGold,                OnEarn);
            Messenger<int>.RemoveListener(Events.OnPlayerRemoveGold,                    OnSpend);
            Messenger<float>.RemoveListener(Events.Soul,                                OnSoul);
            Messenger<float>.RemoveListener(Events.Relationship,                        OnRelationship);
            Messenger<float>.RemoveListener(Events.PlayerShieldAbsorb,                  OnShieldAbsorb);
            Messenger.RemoveListener(Events.OnMiscast,                                  OnMiscast);
            Messenger.RemoveListener(Events.DoTorchAlienFX,                             DoTorchAlienFX);
            Messenger.RemoveListener(Events.ToggleMap,                                  ToggleMap);
            Messenger.RemoveListener(Events.ShowDungeonMap,                             ShowDungeonMap);
            Messenger.RemoveListener(Events.HideDungeonMap,                             HideDungeonMap);
            Messenger.RemoveListener(Events.ShowDungeonMapUpArrow,                      ShowDungeonUpArrow);
            Messenger.RemoveListener(Events.HideDungeonMapUpArrow,                      HideDungeonUpArrow);
            Messenger.RemoveListener(Events.ShowDungeonMapDownArrow,                    ShowDungeonDownArrow);
            Messenger.RemoveListener(Events.HideDungeonMapDownArrow,                    HideDungeonDownArrow);
            Messenger.RemoveListener(Events.ShowDungeonMiniMap,                         ShowDungeonMinimap);
            Messenger.RemoveListener(Events.HideDungeonMiniMap,                         HideDungeonMinimap);
            Messenger<WritingType>.RemoveListener(Events.ShowWriting,                   ShowWritingPanel);
            Messenger.RemoveListener(Events.HideWriting,                                HideWritingPanel);
            Messenger<Action<Character, Relationship>>.RemoveListener(Events.ShowNPCSelector, ShowNPCSelector);
            Messenger.RemoveListener(Events.HideNPCSelector,                            HideNPCSelector);
            Messenger.RemoveListener(Events.CharacterSheet,                             ToggleTabCore);
            Messenger<Action<Knowledge>>.RemoveListener(Events.ShowKnowledgeSelector,   ShowKnowledgeSelector);
            Messenger.RemoveListener(Events.HideKnowledgeSelector,                      HideKnowledgeSelector);
            Messenger.RemoveListener(Events.QuestLog,                                   ToggleTabQuest);
            Messenger.RemoveListener(Events.HideStudyBox,                               HideStudyBox);
            Messenger.RemoveListener(Events.ShowStudyBox,                               ShowStudyBox);
            Messenger<CommissionRecipe, int, Action<int, CommissionRecipe>>.RemoveListener(Events.ShowCommissionSlider, ShowCommissionSlider);
            Messenger.RemoveListener(Events.HideCommissionSlider,                       HideCommissionSlider);
            Messenger<Calendar>.RemoveListener(Events.ShowCalendar,                     ShowCalendarWindow);
            Messenger.RemoveListener(Events.ToggleCalendarWindow,                       ToggleCalendarWindow);
            Messenger.RemoveListener(Events.HighlightMapButton,                         HighlightMapButton);
            Messenger.RemoveListener(Events.ShowFxOverlay,                              ShowFxOverlay);
            Messenger.RemoveListener(Events.HideFXOverlay,                              HideFXOverlay);
            Messenger.RemoveListener(Events.ShowErrorRestartPanel,                      ShowErrorRestartPanel);
            Messenger<string, float, Action<float>>.RemoveListener(Events.StartSliderTransfer, StartTransferSlider);
            Messenger.RemoveListener(Events.ToggleTimePassPanel,                        TogglePassTimeButton);
            Messenger.RemoveListener(Events.ToggleMagicTab,                             ToggleTabMagic);
            Messenger.RemoveListener(Events.ToggleSpellTab,                             ToggleTabMagic);
            Messenger<Book>.RemoveListener(Events.ShowIntensiveStudyPanel,				ShowIntensiveStudyPanel);
            Messenger.RemoveListener(Events.HideIntensiveStudyPanel,					HideIntensiveStudyPanel);
            Messenger.RemoveListener(Events.UpdatePlayerStat,							PlayerStatChanged);
            Messenger<FilteredItemPickerData>.RemoveListener(Events.ShowFilteredItemPicker, ShowFilteredItemPicker);
            Messenger.RemoveListener(Events.HideFilteredItemPicker,						HideFilteredItemPicker);
            Messenger.RemoveListener(Events.RefreshDarkenedBackground, RefreshDarkenedHUD);

            // Death handlers and the creature list are rebuilt by OnEnable from the player's
            // current creatures.
            var owner = Game.Instance?.player;
            if (owner != null)
            {
                foreach (var creature in owner.GetCreatures())
                {
                    creature.OnDie -= OnCreatureDie;
                }
            }
            if (windowCreatureList != null)
            {
                Destroy(windowCreatureList.gameObject);
            }

            RemovePlayerListeners();

            RivalLegacyManager.LegaciesUpdated -= OnRivalLegaciesUpdated;
        }

        /// <summary>
        /// First pushes the current HP, stamina, wellbeing and gold to the HUD, so the readouts are
        /// right before any change event fires. Then it hooks the player's events. Each += here
        /// needs a matching -= in RemovePlayerListeners.
        /// </summary>
        private void AddPlayerListeners()
        {
            var player = Game.Instance?.player;
            if (player == null)
            {
                return;
            }
            
            UpdatePlayerHPDisplay((int)player.HP);
            SetStaminaUI(player.Stamina, player.maxStamina);
            SetWellbeingUI(player.Wellbeing);
            SetGoldUI(new PayloadNumberData(player.inventory.Gold));

            player.OnTakeDamage += OnPlayerDamage;
            player.OnHeal += OnPlayerHeal;
            player.OnHPChanged += UpdatePlayerHPDisplay;
            player.WellbeingChanged += WellbeingAdjustment;
            player.StaminaChanged += StaminaAdjustment;
            player.inventory.OnGoldUpdated += SetGoldUI;
            player.OnChangeEquipment += OnChangeEquipment;
            player.buffs.OnAddBuff += OnPlayerAddBuff;
            player.buffs.OnRemoveBuff += OnPlayerRemoveBuff;

            // GetStats is called once per subscription. Both handlers must be removed from the
            // same stats object in RemovePlayerListeners.
            player.GetStats().OnRawStatIntUpdated += OnRawPlayerStatIntUpdated;
            player.GetStats().OnRawStatIntLeveledUp += OnRawPlayerStatIntLeveledUp;

            player.OnAddCreature += OnPlayerAddCreature;
            player.OnRemoveCreature += OnPlayerRemoveCreature;
            player.OnMountCreature += OnPlayerMountCreature;
            player.OnUnmountCreature += OnPlayerUnmountCreature;
            player.OnAdjustDeathDate += OnPlayerAdjustDeathDate;
        }

        /// <summary>
        /// Works on whichever player Game.Instance holds at the moment of the call, and detaches
        /// handlers from that player's events.
        /// </summary>
        private void RemovePlayerListeners()
        {
            var player = Game.Instance?.player;
            if (player == null)
            {
                return;
            }
            
            player.OnTakeDamage -= OnPlayerDamage;
            player.OnHeal -= OnPlayerHeal;
            player.OnHPChanged -= UpdatePlayerHPDisplay;
            player.WellbeingChanged -= WellbeingAdjustment;
            player.StaminaChanged -= StaminaAdjustment;
            player.inventory.OnGoldUpdated -= SetGoldUI;
            player.OnChangeEquipment -= OnChangeEquipment;
            player.buffs.OnAddBuff -= OnPlayerAddBuff;
            player.buffs.OnRemoveBuff -= OnPlayerRemoveBuff;

            player.GetStats().OnRawStatIntUpdated -= OnRawPlayerStatIntUpdated;
            player.GetStats().OnRawStatIntLeveledUp -= OnRawPlayerStatIntLeveledUp;

            player.OnAddCreature -= OnPlayerAddCreature;
            player.OnRemoveCreature -= OnPlayerRemoveCreature;
            player.OnMountCreature -= OnPlayerMountCreature;
            player.OnUnmountCreature -= OnPlayerUnmountCreature;
            player.OnAdjustDeathDate -= OnPlayerAdjustDeathDate;
        }

        /// <summary>
        /// Only real equipment produces a notice, and the message names the item by its
        /// DisplayName.
        /// </summary>
        private void OnChangeEquipment(Equipment equipment)
        {
            if (equipment == null)
            {
                // nothing equipped
                return;
            }
            if (equipment.id == "FISTS")
            {
                // basic equipment, don't notify
                return;
            }
            Game.Instance.Notice($"Equipped: {equipment.DisplayName}");
        }

        /// <summary>
        /// A positive value reports time gained, a negative value reports time lost, and zero shows
        /// nothing. The value is negated before the ulong cast, so -90 reaches GetDescriptiveTime
        /// as 90 minutes.
        /// </summary>
        private void OnPlayerAdjustDeathDate(int minutes)
        {
            if (minutes > 0)
            {
                Game.Instance.NoticeNonBlocking($"Added {TimeUIText.GetDescriptiveTime((ulong)minutes)} to your life.");
            }

            if (minutes < 0)
            {
                Game.Instance.NoticeNonBlocking($"Lost {TimeUIText.GetDescriptiveTime((ulong)-minutes)} of your life.");
            }
        }

        /// <summary>
        /// Builds the creature list window under this HUD on first use. OnConfirmCreature is
        /// subscribed only in the creation branch, so it is attached once per window.
        /// </summary>
        private WindowCreatureList GetMountCreatureList()
        {
            if (windowCreatureList == null)
            {
                windowCreatureList = WindowCreatureList.Create(transform, null);
                windowCreatureList.OnConfirmCreature += OnConfirmCreature;
            }

            return windowCreatureList;
        }

        /// <summary>
        /// Called when the player's last creature is removed; it destroys the list window's game
        /// object.
        /// </summary>
        private void DestroyMountCreatureList()
        {
            windowCreatureList.OnConfirmCreature -= Game.Instance.player.MountCreature;
            Destroy(windowCreatureList.gameObject);
        }

        /// <summary>
        /// Confirming a creature in the list mounts it only when its race is mountable; other
        /// creatures are ignored.
        /// </summary>
        private void OnConfirmCreature(Creature creature)
        {
            if (creature.raceTemplate.IsMountable)
            {
                Game.Instance.player.MountCreature(creature);
            }
        }

        /// <summary>
        /// Shows the legacy popup only when the player's settings enable it; otherwise the update
        /// passes silently.
        /// </summary>
        private void OnRivalLegaciesUpdated()
        {
            if (ApplicationMaster.Instance.Settings.showRivalLegaciesPopup)
            {
                WindowLegacyNotificationPopup.Create();
            }
        }

        /// <summary>
        /// Each new creature is listed and gets a death notice handler. For a mountable one, the
        /// player is asked whether to mount it now. If another creature is already mounted, the
        /// question adds that it will be unmounted, as in "Do you want to mount X now? You'll
        /// unmount Y." Mounting happens only if the dialog is confirmed.
        /// </summary>
        private void OnPlayerAddCreature(PayloadCharacterCreatures payload)
        {
            var creature = payload.creatureUpdated;
            creature.OnDie += OnCreatureDie;
            GetMountCreatureList().AddCreature(creature);
            
            if (creature.raceTemplate.IsMountable)
            {
                var message = $"Do you want to mount {UITextCreature.GetName(creature)} now?";
                if (Game.Instance.player.mountedCreature != null)
                {
                    message +=
                        $" You'll unmount {UITextCreature.GetName(Game.Instance.player.mountedCreature)}.";
                }

                // The lambda captures this creature, so confirming later mounts the one that was
                // added, even if more creatures were added in between.
                WindowConfirmDialog.Create("Mount your new creature?", message).OnConfirm += () =>
                {
                    Game.Instance.player.MountCreature(creature);
                };
            }
        }

        /// <summary>
        /// Detaches the death handler first. When totalCreatureCount is 0 it destroys the whole
        /// list; otherwise it removes only this creature's entry.
        /// </summary>
        private void OnPlayerRemoveCreature(PayloadCharacterCreatures payload)
        {
            payload.creatureUpdated.OnDie -= OnCreatureDie;
            if (payload.totalCreatureCount == 0)
            {
                DestroyMountCreatureList();
                return;
            }
            windowCreatureList.RemoveCreature(payload.creatureUpdated);
        }

        /// <summary>
        /// Posts a notice naming the creature, for each death of a creature whose handler is still
        /// attached.
        /// </summary>
        private void OnCreatureDie(Creature creature)
        {
            Game.Instance.Notice($"{UITextCreature.GetName(creature)} has passed away.");
        }

        /// <summary>
        /// Uses the field directly instead of GetMountCreatureList, so it relies on the list having
        /// been built by OnEnable or OnPlayerAddCreature.
        /// </summary>
        private void OnPlayerMountCreature(Creature creature)
        {
            windowCreatureList.MountCreature(creature);
        }

        private void OnPlayerUnmountCreature(Creature creature)
        {
            windowCreatureList.UnmountCreature(creature);
        }
        
        /// <summary>
        /// Runs after Awake has resolved sceneHexMap. The hex map scene object starts active only
        /// if the game is already in the HexMap setup.
        /// </summary>
        void Start()
        {
            sceneHexMap.gameObject.SetActive(IsHexMapShowing);
        }

        /// <summary>
        /// Does nothing while no scene is loaded or no player with a location exists. Otherwise
        /// each frame it refreshes the date, lets the scene update, drains the queued UI refreshes
        /// and then advances the Sequencer. Refreshes the scene queues in this frame are therefore
        /// shown in the same frame.
        /// </summary>
        void Update()
        {
            if (currentScene == null)
			    return;
            if (Game.Instance == null)
                return;
            if(Game.Instance.player == null)
                return;
            if (Game.Instance.player.currentLocation == null)
                return;
            UpdateDateTime();

            currentScene.SceneUpdate();
            RunUIUpdates();
            Sequencer.Process();
        }

        /// <summary>
        /// Adds each requested kind only if it is not already pending, so queuing HexMap twice
        /// before the next frame still runs it once. With no HUD instance the request is dropped.
        /// The queue is drained by Update or by UpdateAllUIToMatchGameState.
        /// </summary>
        public static void QueueUpdates(params UIUpdate[] update)
        {
            if (Instance == null || Instance.uiUpdates == null)
            {
                return;
            }
            
            var added = false;
            foreach (var u in update)
            {
                if (!Instance.uiUpdates.Contains(u))
                {
                    Instance.uiUpdates.Add(u);
                    added = true;
                }
            }

            if (added)
            {
                Instance.uiUpdates.OrderBy(x => Instance.PrioritizeUpdates(x));
            }
        }

        /// <summary>
        /// Returns 10 for every kind, so all kinds share one priority.
        /// </summary>
        public int PrioritizeUpdates(UIUpdate queue)
        {
            return 10;
        }

        /// <summary>
        /// Iterates by index against the live Count, so an update queued by a handler during the
        /// loop also runs before the list is cleared. Each entry runs in its own try block: a
        /// failing refresh is logged with its stack trace and the rest still run.
        /// </summary>
        public void RunUIUpdates()
        {
            for (int index = 0; index < uiUpdates.Count; index++)
            {
                var update = uiUpdates[index];
                try
                {
                    switch (update)
                    {
                        // The show-or-hide decision is made at run time: the map is refreshed when
                        // the setup is HexMap and hidden otherwise. Queuing HexMap after any scene
                        // change therefore brings the map in line with the setup.
                        case UIUpdate.HexMap: 
                            if (Game.Instance.sceneSetup == SceneSetup.HexMap)
                            {
                                ShowOrRefreshHexMap();
                            }
                            else
                            {
                                HideHexMap();
                            }
                            break;
                        case UIUpdate.SideMenu:
                            menuManager.MenuRefresh();
                            break;
                        default:
                            DLogger.Error(84, "Unsupported update type.");
                            break;
                    }
                }
                catch (Exception e)
                {
                    DLogger.Error($"UIUpdate {update} failed to run. Exception: {e.Message}\n{e.StackTrace}");
                }
            }
            
            uiUpdates.Clear();
        }

		/// <summary>
		/// Rebuilds the HUD after a scene setup change. It asks SceneSwitcher for whatever the new
		/// setup needs and broadcasts hide messages that close the transient panels. It then
		/// refreshes music, weather, companions, date and town stats, and queues and at once runs
		/// the hex map and side menu refreshes. It needs currentScene and the player's
		/// currentLocation to be set, because it calls currentScene.UpdateGUI and reads the
		/// location's background.
		/// </summary>
		public void UpdateAllUIToMatchGameState()
		{
            // Dungeon, battle, encounter and None need no SceneSwitcher work. InsideBuilding
            // shares the town path, and InsideCampsite shares the approaching-location path with
            // HexExploration.
            switch(Game.Instance.sceneSetup) {
                case SceneSetup.HexMap: SceneSwitcher.Instance.Clear(); break;

                case SceneSetup.HexExploration:
                case SceneSetup.InsideCampsite: SceneSwitcher.Instance.LoadApproachingLocation(); break;
                
                case SceneSetup.InsideTown:
                case SceneSetup.InsideBuilding: SceneSwitcher.Instance.LoadInsideTown(); break;
                
                case SceneSetup.None: break;
                case SceneSetup.InsideDungeon: break;
                case SceneSetup.InsideBattle: break;
                case SceneSetup.InsideEncounter: break;
            }
            Messenger.Broadcast(Events.ClearNPCDialog);
            Messenger.Broadcast(Events.HideCapacityWindow);
            Messenger.Broadcast(Events.HideDealWindow);
            Messenger.Broadcast(Events.HideDungeonMiniMap);
            Messenger.Broadcast(Events.HideEnchantBox);
            Messenger.Broadcast(Events.HideFilteredItemPicker);
            Messenger.Broadcast(Events.HideInfuseBox);
            Messenger.Broadcast(Events.HideIntensiveStudyPanel);
            Messenger.Broadcast(Events.HideMarketTable);
            Messenger.Broadcast(Events.HideNPCDialog);
            Messenger.Broadcast(Events.HideStudyBox);
            Messenger.Broadcast(Events.HideTownStats);
            Messenger.Broadcast(Events.HideTooltip);
            Messenger.Broadcast(Events.HideTradeManager);
            Messenger.Broadcast(Events.HideWriting);
            // This class handles this message in RefreshDarkenedHUD, which reads currentScene, so
            // the broadcast must come after the new scene has been assigned.
            Messenger.Broadcast(Events.RefreshDarkenedBackground);
            // Makes the HUD's own object the selected object in the event system, which takes
            // selection away from whatever control was selected before.
            EventSystem.current.SetSelectedGameObject(transform.gameObject);
            Messenger.Broadcast(Events.UpdateMusic);
            Messenger.Broadcast(Events.UpdateWeather);
            Messenger<List<Character>>.Broadcast(Events.UpdateCompanionList, Game.Instance.player.followers);
			UpdateDateTime();
			// Town stats are shown only inside a town or during hex exploration. The object and
			// the matching broadcast are switched together.
			if (Game.Instance.sceneSetup == SceneSetup.InsideTown || Game.Instance.sceneSetup == SceneSetup.HexExploration)
			{
				townStats.SetActive(true);
				Messenger.Broadcast(Events.ShowTownStats);
			}
			else
			{
				townStats.SetActive(false);
				Messenger.Broadcast(Events.HideTownStats);
			}
			Menu.Clear();
            InventorySystemWindow.RefreshShowingInventories();
            QueueUpdates(UIUpdate.HexMap);
            Messenger.Broadcast(Events.UpdateActiveBuffs);
            QueueUpdates(UIUpdate.SideMenu);
            SetBackground(Game.Instance.player.currentLocation.Background);
            currentScene.UpdateGUI();

            // Runs the updates just queued without waiting for the next Update, so the hex map and
            // side menu match the new setup when this method returns.
            RunUIUpdates();
        }

        /** Change between the different game action loops. */
        public Coroutine ChangeSceneSetup(SceneSetup sceneSetup)
        {
            // InsideEncounter is logged as an error, but the change still goes ahead.
            if (sceneSetup == SceneSetup.InsideEncounter)
            {
                DLogger.Error(85, "Add support for changing scene setup to InsideEncounter, rather than the workarounds we have in place.", ProcessTag.Scene);
            }

            DLogger.Log($"Changing scene setup from {Game.Instance.sceneSetup} to {sceneSetup}");
            // The old scene is closed and currentScene cleared before the new setup is recorded,
            // so Update stops driving the old scene at once. The previous setup is captured before
            // UpdateSceneSetup overwrites it, because the quest triggers in LoadSceneSetup compare
            // the old setup with the new one.
            if (currentScene != null)
            {
                previousSceneName = currentScene.sceneName;
                currentScene.Close();
            }
            currentScene = null;
            var previousSetup = Game.Instance.sceneSetup;
            Game.Instance.UpdateSceneSetup(sceneSetup);
            // Returning the Coroutine lets a caller yield on it. The caller resumes once the scene
            // is loaded and the UI rebuilt, or once loading stops on an error.
            return StartCoroutine(LoadSceneSetup(previousSetup, sceneSetup));
        }

        /// <summary>
        /// Runs in two guarded phases around the wait for the scene to load, because C# allows no
        /// yield return inside a try block that has a catch clause. An exception in either phase is
        /// passed to OnExceptionDuringLoadSceneSetup and ends the coroutine.
        /// </summary>
        public IEnumerator LoadSceneSetup(SceneSetup previousSetup, SceneSetup sceneSetup)
        {
            DLogger.Log($"Loading scene setup from {previousSetup} to {sceneSetup}");

            // When there is no earlier scene name, the load is preceded by a two second wait.
            if (previousSceneName == null || previousSceneName.IsEmpty())
            {
                yield return new WaitForSeconds(2f);
            }

			Type sceneType = null;
			Scene scene = null;
            object	loadingRoutine = null;
            try
            {
                // Every location-style setup loads the same Location scene; they differ only in
                // which Scene component is searched for afterwards. Dungeon and mage tower pass
                // true as the second argument, and the Location scene passes false. Setups without
                // a branch here leave both the routine and the type null.
                if (sceneSetup == SceneSetup.HexMap)
                {
                    loadingRoutine = StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Location", false));
                    sceneType = typeof(SceneHexMap);
                }
                else if (sceneSetup == SceneSetup.HexExploration)
                {
                    loadingRoutine = StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Location", false));
                    sceneType = typeof(SceneLocation);
                }
                else if (sceneSetup == SceneSetup.InsideCampsite)
                {
                    loadingRoutine = StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Location", false));
                    sceneType = typeof(SceneLocation);
                }
                else if (sceneSetup == SceneSetup.InsideTown)
                {
                    loadingRoutine = StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Location", false));
                    sceneType = typeof(SceneTown);
                }
                else if (sceneSetup == SceneSetup.InsideBuilding)
                {
                    loadingRoutine = StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Location", false));
                    sceneType = typeof(SceneTown);
                }
                else if (sceneSetup == SceneSetup.InsideDungeon)
                {
                    loadingRoutine = StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("Dungeon", true));
                    sceneType = typeof(SceneDungeon);
                }
                else if (sceneSetup == SceneSetup.PlayerMageTower)
                {
                    // The mage tower for the player's current location is chosen, and SetUp runs,
                    // before its scene starts loading.
                    SceneChunkyMageTower.MageTower = MageTowers.GetMageTower(Game.Instance.player.currentLocation);
                    SceneChunkyMageTower.SetUp();
                    loadingRoutine = StartCoroutine(ApplicationMaster.Instance.LoadSceneOnTop("!MageTower", true));
                    sceneType = typeof(SceneChunkyMageTower);
                }
            }
            catch (Exception e)
            {
                OnExceptionDuringLoadSceneSetup?.Invoke(e);
                yield break;
            }

            // Waits for the load coroutine to finish. When loadingRoutine is null, this waits only
            // one frame.
            yield return loadingRoutine;

            try
            {
                // Searches for the Scene component of the expected type, inactive objects
                // included. If none is found, the error is logged and the coroutine ends without
                // touching the UI.
                if (scene == null)
                {
                    scene = FindObjectOfType(sceneType, true) as Scene;
                }

                if (scene == null)
                {
                    DLogger.Error(484, $"Could not find the Scene instance we were looking for of {sceneType}.", ProcessTag.Loading);
                    yield break;
                }
                
                // currentScene is assigned and initialized before UpdateAllUIToMatchGameState
                // runs, because that method reads it.
                currentScene = scene;
                currentScene.Initialize();
                
                UpdateAllUIToMatchGameState();
                LoadSceneSetupComplete?.Invoke();
                LoadSceneSetupComplete = null;

                // OnEnterSubLocation fires on entering a building, dungeon, town or mage tower,
                // but not on returning there from a battle or encounter. Going from InsideBuilding
                // to InsideTown fires both this trigger and OnLeaveLocation, in that order.
                if (previousSetup.IsNotOneOf(SceneSetup.InsideBattle, SceneSetup.InsideEncounter) &&
                    sceneSetup.IsOneOf(SceneSetup.InsideBuilding, SceneSetup.InsideDungeon, SceneSetup.InsideTown, SceneSetup.PlayerMageTower))
                {
                    Player.Log($"Player triggered OnEnterSubLocation");
                    QuestSystem.Instance.ProcessTriggers(TriggerType.OnEnterSubLocation);
                }

                if (IsLeavingLocation(previousSetup, sceneSetup))
                {
                    Player.Log($"Player triggered OnLeaveLocation");
                    QuestSystem.Instance.ProcessTriggers(TriggerType.OnLeaveLocation);
                }
            }
            catch (Exception e)
            {
                OnExceptionDuringLoadSceneSetup?.Invoke(e);
                yield break;
            }

            OnExceptionDuringLoadSceneSetup = null;
        }
        /// <summary>
        /// True when leaving a building into its town, or when going from a town, dungeon, campsite
        /// or mage tower out to hex exploration. For example, InsideDungeon to HexExploration gives
        /// true, while HexMap to HexExploration and InsideTown to InsideBuilding give false.
        /// </summary>
        private bool IsLeavingLocation(SceneSetup previousSetup, SceneSetup nextSetup)
        {
            if (previousSetup == SceneSetup.InsideBuilding && nextSetup == SceneSetup.InsideTown)
            {
                return true;
            }

            if (previousSetup.IsOneOf(SceneSetup.InsideTown, SceneSetup.InsideDungeon, SceneSetup.InsideCampsite, SceneSetup.PlayerMageTower)
                && nextSetup == SceneSetup.HexExploration)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ignores all input while the Sequencer is blocking, before even the Click broadcast. The
        /// three command checks are independent ifs. The payload is cast directly, so it must be a
        /// Location for Location buttons and an Events value for Custom buttons, and any other type
        /// throws InvalidCastException. Leave is skipped while no scene is loaded.
        /// </summary>
        public void ClickHandler(string item, ButtonHelper button, object payload)
        {
            if (Sequencer.Blocking)
            {
                DLogger.Log("Blocking Action ignores input.", ProcessTag.Scene, ProcessTag.Window);
                return; 
            }

            Messenger.Broadcast(Events.Click);

            if (button.command == ButtonCommand.Location)
            {
                var location = (Location)payload;
                Game.Instance.TravelTo(location);
            }

            if (button.command == ButtonCommand.Leave && currentScene != null)
            {
                currentScene.MenuOptionLeave(null);
            }

            if (button.command == ButtonCommand.Custom)
            {
                Messenger.Broadcast((Events)payload);
            }
        }

        /// <summary>
        /// Buff changes are forwarded as messages, and the following UpdatePlayerStat broadcast
        /// lets PlayerStatChanged refresh the inventory.
        /// </summary>
        private void OnPlayerAddBuff(Buff buff)
        {
            Messenger<Buff>.Broadcast(Events.PlayerBuffAdded, buff);
            Messenger.Broadcast(Events.UpdatePlayerStat);
        }

        private void OnPlayerRemoveBuff(Buff buff)
        {
            Messenger<Buff>.Broadcast(Events.PlayerBuffRemoved, buff);
            Messenger.Broadcast(Events.UpdatePlayerStat);
        }

        /// <summary>
        /// Logs the signed difference between new and old values. For example, old 5 and new 7 logs
        /// the stat with a change of 2, formatted by ToStringPlusMinus.
        /// </summary>
        private void OnRawPlayerStatIntUpdated(PayloadStatIntUpdated payload)
        {
            float change = payload.newValue - payload.oldValue;
            var stat = payload.stat;

            LoggerEx.Log($"{stat} {change.ToStringPlusMinus()}");

            Messenger.Broadcast(Events.UpdatePlayerStat);
        }

        /// <summary>
        /// A level-up shows the learned-skill card for that stat at its new value.
        /// </summary>
        private void OnRawPlayerStatIntLeveledUp(PayloadStatIntUpdated payload)
        {
            Game.Instance.player.ShowCardLearnedSkill(payload.stat, payload.newValue);
        }

        /// <summary>
        /// Uses activeInHierarchy, so if a parent of the calendar is inactive, the window counts as
        /// hidden and the toggle takes the show path.
        /// </summary>
        public void ToggleCalendarWindow()
        {
            if (CalendarParentGo.activeInHierarchy)
            {
                HideCalendarWindow();
            }
            else
            {
                ShowCalendarWindow(Game.Instance.player.playerCalendar);
            }
        }


        private void HideCalendarWindow()
        {
            CalendarParentGo.SetActive(false);
        }

        /// <summary>
        /// Flips the object's own active flag, whether or not its parents are active.
        /// </summary>
        public void TogglePassTimeButton()
        {
            PassTimeGo.SetActive(!PassTimeGo.activeSelf);
        }
        /// <summary>
        /// The calendar is handed to CalendarUI before the window is activated.
        /// </summary>
        private void ShowCalendarWindow(Calendar cal)
        {
            CalendarParentGo.GetComponent<CalendarUI>().SetCalendar(cal);
            CalendarParentGo.SetActive(true);
        }
        /// <summary>
        /// The slider is created under this HUD, and the action receives the float passed when the
        /// slider is confirmed.
        /// </summary>
        private void StartTransferSlider(string sliderName, float maxValue, Action<float> action)
        {
            SliderTransfer.Create(transform, sliderName, maxValue).OnConfirm += action;
        }
        
		public void ShowErrorRestartPanel()
        {
            ErrorRestartGo.SetActive(true);
        }

        /// <summary>
        /// The Unity object check skips both highlight methods when the animator was not found in
        /// Awake. ToggleMap stops the highlight every time the map is toggled.
        /// </summary>
        void HighlightMapButton()
        {
            if (mapButtonAnimator)
            {
                mapButtonAnimator.SetBool("enableAnimation", true);
            }
        }

        void StopHighlightMapButton()
        {
            if (mapButtonAnimator)
            {
                mapButtonAnimator.SetBool("enableAnimation", false);
            }
        }

        /// <summary>
        /// A non-empty override wins. Null or empty falls back to the player's current location
        /// name.
        /// </summary>
        public void SetLocationTitleToCurrentPlayerLocation(string overridingValue = null)
        {
            if (!string.IsNullOrEmpty(overridingValue))
            {
                // overrides location title (used in the future if we want to show current district or something similar)
                SetLocationTitle(overridingValue);
                return;
            }
            SetLocationTitle(Game.Instance.player.currentLocation.GetDisplayName());
        }
        /// <summary>
        /// Does nothing when there is no text component or the title is unchanged. The background
        /// object is shown only for a non-empty title, and a null title is written as "NA".
        /// </summary>
        public void SetLocationTitle(string title)
        {
            if (locationTitleText == null)
            {
                return;
            }
            
            if (title == locationTitleText.text)
            {
                return;
            }
            
            bool showLocationTitle = !title.IsEmpty();
            locationTitle.SetActive(showLocationTitle);     // shows the background image of the node.

            locationTitleText.text = title ?? "NA";
        }

        /// <summary>
        /// Called every frame from Update, and again after each scene rebuild.
        /// </summary>
        public void UpdateDateTime()
        {
            timeText.text = Game.Instance.Now.GetDateDisplay();
        }
        /// <summary>
        /// Turns a gold change into messages that this class also receives. A change of +30
        /// broadcasts OnPlayerEarnGold with 30 and true, which OnEarn shows as floating text. A
        /// change of -30 broadcasts OnPlayerRemoveGold with 30, which OnSpend shows as -30. The
        /// total uses the N0 format, so 12345 gets group separators for the current culture.
        /// </summary>
        void SetGoldUI(PayloadNumberData payload)
        {
            int change = payload.GetChange();
            if (change > 0)
            {
                Messenger<int, bool>.Broadcast(Events.OnPlayerEarnGold, change, true);
                LoggerEx.Log("Gained {0}", Tag.Gold(change));
                Player.Log($"Player gained {change} gold.");
            }
            if (change < 0)
            {
                Messenger<int>.Broadcast(Events.OnPlayerRemoveGold, -change);
                LoggerEx.Log("Lost {0}", Tag.Gold(-change));
                Player.Log($"Player lost {-change} gold.");
            }
            goldText.text = payload.value.ToString("N0");
        }

       /// <summary>
       /// Both dungeon map methods log and return when the reference is missing. The arrow and
       /// minimap methods below have no such check.
       /// </summary>
       public void ShowDungeonMap()
        {
            if (DungeonMapGo != null)
            {
                DungeonMapGo.SetActive(true);
            }
            else
            {
                DLogger.Log("Couldn't show dungeon map, because gameobject reference is null", ProcessTag.Scene);
            }
        }

        public void HideDungeonMap()
        {
            if (DungeonMapGo != null)
            {
                DungeonMapGo.SetActive(false);
            }
            else
            {
                DLogger.Log("Couldn't hide dungeon map, because gameobject reference is null", ProcessTag.Scene);
            }
        }

        public void ShowDungeonUpArrow()
        {

            dungeonUpArrow.SetActive(true);
        }

        public void HideDungeonUpArrow()
        {
            dungeonUpArrow.SetActive(false);
        }

        public void ShowDungeonDownArrow()
        {
            dungeonDownArrow.SetActive(true);
        }

        public void HideDungeonDownArrow()
        {
            dungeonDownArrow.SetActive(false);
        }
        public void ShowDungeonMinimap()
        {
            DungeonMinimapGO.SetActive(true);
        }

        public void HideDungeonMinimap()
        {
            DungeonMinimapGO.SetActive(false);
        }
        
        void ShowStudyBox()
        {
            studyBox.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hands the slider window the recipe, the upper limit and the callback, which takes an int
        /// and the recipe.
        /// </summary>
        private void ShowCommissionSlider(CommissionRecipe recipe, int maxRecipes, Action<int, CommissionRecipe> callback)
        {
            commissionSlider.ShowCommissionSliderWindow(recipe, maxRecipes, callback);
        }

        /// <summary>
        /// The panel is activated before Init receives the book.
        /// </summary>
        private void ShowIntensiveStudyPanel(Book book)
        {
            intensiveStudyUI.gameObject.SetActive(true);
            intensiveStudyUI.Init(book);
        }

        private void HideIntensiveStudyPanel()
        {
            intensiveStudyUI.gameObject.SetActive(false);
        }
        
        void HideStudyBox()
        {
            studyBox.gameObject.SetActive(false);
        }

        void HideCommissionSlider()
        {
            commissionSlider.gameObject.SetActive(false);
        }

        public void ShowFxOverlay()
        {
            FXOverlayGo.SetActive(true);
        }

        public void HideFXOverlay()
        {
            FXOverlayGo.SetActive(false);
        }

        /// <summary>
        /// Application.Quit has no effect in the Unity editor, only in a built player.
        /// </summary>
        public void QuitGameClicked()
        {
            Application.Quit();
        }

        public void RestartGame()
        {
            throw new NotImplementedException("Need to get original world file and restart from there."); 
        }

        /// <summary>
        /// The result of ReturnToTitleScreen is passed to DLogMultithreadedExceptions rather than
        /// awaited here.
        /// </summary>
        public void ReturnToTitleScreen()
        {
            ApplicationMaster.Instance.ReturnToTitleScreen().DLogMultithreadedExceptions();
        }
        
		public void ToggleInventory()
        {
            InventorySystemWindow.ToggleInventory();
        }
		
		/// <summary>
		/// Created slots are recalculated only while the inventory window is closed. The inventory
		/// UI is refreshed in both cases.
		/// </summary>
		public void PlayerStatChanged()
		{
			if (!InventorySystemWindow.InventoryIsOpen)
			{
				Game.Instance.player.inventory.UpdateCreatedSlots();
			}
			Game.Instance.player.inventory.UpdateInventoryUI();
		}

		/// <summary>
		/// Looks up the sprite under the Background category and returns if A already shows it;
		/// this also covers clearing an already empty background. Example: A is opaque with sprite
		/// X and the new sprite is Y. A switches to Y at its current opaque colour, while B takes X
		/// at full alpha and fades to 0 over ScreenFadeDuration. Example: A is transparent after
		/// Awake and the first sprite is Y. A gets Y, is set to white at alpha 0, and fades to 1.
		/// </summary>
		public void SetBackground(string imageName)
        {
            Sprite image = null;
            if (imageName != null)
            {
                image = SpriteCache.GetImage(imageName, "Background");
            }
            if (backgroundA.sprite == image)
            {
                return;
            }
            // If A is fully opaque or is being cleared, the old image is copied to B and faded out
            // over the new A; otherwise A itself fades in from transparent.
            bool	fadeBPastA	= backgroundA.color.a >= 1;
            Sprite	oldSprite	= backgroundA.sprite;
            Color	oldColor	= backgroundA.color;
            // When clearing, A's running tweens are killed before it is blanked, so no fade still
            // in progress keeps changing its colour.
            if (imageName != null)
            {
                backgroundA.sprite = image;
            }
            else
            {
                backgroundA.DOKill();
                backgroundA.color = Color.clear;
                backgroundA.sprite = null;
            }
            if (!fadeBPastA && imageName != null)
            {
                backgroundA.color = new Color(1,1,1,0);
                backgroundA.DOFade(1, Constants.ScreenFadeDuration);
            }
            else
            {
                backgroundB.sprite = oldSprite;
                backgroundB.color = oldColor;
                backgroundB.DOFade(0, Constants.ScreenFadeDuration);
            }
        }

        /// <summary>
        /// Shows or hides both layers together, without changing their sprites or colours.
        /// </summary>
        public void ToggleBackground(bool turnOn)
        {
            backgroundA.gameObject.SetActive(turnOn);
            backgroundB.gameObject.SetActive(turnOn);
        }

        /// <summary>
        /// SetGoldUI sends the amount as a positive number, and it is negated here for display, so
        /// 30 becomes a -30 floating text.
        /// </summary>
        public void OnSpend(int amount)
        {
            Messenger<FloatyTextData>.Broadcast(Events.FloatyText, new GoldFloatyTextData(amount * -1));
        }

        /// <summary>
        /// Floating text appears only when playFanfare is true, which is what SetGoldUI passes.
        /// </summary>
        public void OnEarn(int amount, bool playFanfare)
        {
            if (playFanfare)
            {
                Messenger<FloatyTextData>.Broadcast(Events.FloatyText, new GoldFloatyTextData(amount));
            }
        }

        /// <summary>
        /// Any change above zero plays the good clip and shows Soul++. Zero or a negative change
        /// plays the bad clip and shows Soul--. The clip is loaded from Resources by path and
        /// played at the world origin.
        /// </summary>
        public void OnSoul(float change)
        {
            string clipPath = "Audio/Relationship_Bad_04";

            if (change > 0)
            {
                clipPath = "Audio/Relationship_Good";
            }

            AudioClip clip = Resources.Load<AudioClip>(clipPath);
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);

            CreateFloatyText(change > 0 ? "Soul++" : "Soul--", ColorType.Yellow);
        }

        /// <summary>
        /// Follows the same rule as OnSoul, with Relationship text.
        /// </summary>
        public void OnRelationship(float change)
        {
            string clipPath = "Audio/Relationship_Bad_04";

            if (change > 0)
            {
                clipPath = "Audio/Relationship_Good";
            }

            AudioClip clip = Resources.Load<AudioClip>(clipPath);
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);

            CreateFloatyText(change > 0 ? "Relationship++" : "Relationship--", ColorType.Yellow);
        }

        /// <summary>
        /// Negates the amount and formats it with N0, so an absorb of 12.4 shows as -12 in purple.
        /// </summary>
        public void OnShieldAbsorb(float amount)
        {
            CreateFloatyText($"{amount * -1:N0}", ColorType.Purple);
        }

        public void OnMiscast()
        {
        }

        /// <summary>
        /// The fill is value over MaxHP in float, so 30 of 120 fills a quarter of the bar. The text
        /// shows the raw int, and the tooltip shows the player's HP description.
        /// </summary>
        public void UpdatePlayerHPDisplay(int value)
        {
            float maxValue = Game.Instance.player.MaxHP;
            
            healthFillImage.fillAmount = (value / maxValue);

            healthTxt.text = value.ToString();
            healthTooltip.helpText = Game.Instance.player.GetPlayerHPDescription();
        }

        public void OnPlayerHeal(int value)
        {
            LoggerEx.Log(string.Format("Healed {0} hp", value));
        }

        /// <summary>
        /// Broadcasts PlayerTookDamage and shows the amount in red at the health bar's position.
        /// The HP tutorial is checked only for a positive amount.
        /// </summary>
        public void OnPlayerDamage(int value)
        {
            Messenger.Broadcast(Events.PlayerTookDamage);
            Vector2 percentage = new Vector3(.75f, .75f);
            var position = GetRectTransformPosition(healthFillImage.rectTransform, percentage);
            
            UIFloatingTextPool.Create("floatingtext-player", value.ToString(), position, Color.red);

            if (value > 0)
            {
                Game.Instance.CheckTutorial(Tutorial.HP);
            }
        }

        public void CreateFloatyText(string s, ColorType color)
        {
            Messenger<FloatyTextData>.Broadcast(Events.FloatyText, 
                new FloatyTextData(s, Vector2.zero, true, Vector3.one, color));
        }
        /// <summary>
        /// Subtracts 960 from x and 540 from y and sets z to 1, so (1000, 600) becomes (40, 60, 1).
        /// </summary>
        public static Vector3 ToWorldSpace(Vector2 v)
        {
            return new Vector3(v.x - 960, v.y - 540, 1);
        }

		/// <summary>
		/// The coroutine is started on this HUD, so it stops if the HUD object is deactivated.
		/// </summary>
		public void DoTorchAlienFX()
		{
			StartCoroutine(AlienFXController.Instance.TorchLightPulsate());
		}

        /// <summary>
        /// Prepares the trade window in order: Init, clear the menu, allow or block selling, then
        /// show or hide the market filters. It does not display the window; ShowWindowTrade does
        /// that.
        /// </summary>
        public void SetUpWindowTrade(bool canSell, bool showMarketFilters = false)
        {
            windowConversation.windowTrade.Init();
            windowConversation.windowTrade.ClearMenu();
            windowConversation.windowTrade.EnableSellButton(canSell);
            windowConversation.windowTrade.ToggleMarketFilters(showMarketFilters);
           
        }

        public void ShowWindowTrade()
        {
            windowConversation.ShowTradeWindow();
        }

        public void HideWindowTrade()
        {
            windowConversation.HideTradeWindow();
        }

        public WindowTrade GetWindowTrade()
        {
            return windowConversation.windowTrade;
        }

        /// <summary>
        /// This and the trade helpers below each forward a single call to the trade window and make
        /// no checks of their own.
        /// </summary>
        public void AddTradeHeaderToMenu(NPCMenuHeaderData data)
        {
            windowConversation.windowTrade.AddTradeHeader(data);
        }

        public void AddTradeItemToMenu(NPCMenuOptionData data)
        {
            windowConversation.windowTrade.AddItemToList(data);
        }

        public void RemoveTradeItemFromCart(TradeCartItem data)
        {
            windowConversation.windowTrade.RemoveItemFromCart(data);
        }

        public void DisplayMenuItems()
        {
            windowConversation.windowTrade.DisplayMenu();
        }

        public void LockTrades()
        {
            windowConversation.windowTrade.Lock();
        }

        public void UnlockTrades()
        {
            windowConversation.windowTrade.Unlock();
        }
        
        /// <summary>
        /// The panel is activated before SetupUI configures it for the writing type.
        /// </summary>
        void ShowWritingPanel(WritingType type)
        {
            writingPanel.gameObject.SetActive(true);
            writingPanel.SetupUI(type);
        }
        void HideWritingPanel()
        {
            writingPanel.gameObject.SetActive(false);
        }

        private void ShowNPCSelector(Action<Character, Relationship> npcSelectCallback)
        {
            throw new NotImplementedException("We had a setup for this based on old portrait logic and prefabs that was broken (hairless people, freaky stuff). Rebuild once we need this again.");
        }
        private void HideNPCSelector()
        {
            throw new NotImplementedException("There is none of these to hide");
        }
        /// <summary>
        /// Activates the selector and passes it the callback for the chosen knowledge.
        /// </summary>
        private void ShowKnowledgeSelector(Action<Knowledge> knowledgeCallback)
        {
            knowledgeSelectorUI.gameObject.SetActive(true);
            knowledgeSelectorUI.SelectKnowledge(knowledgeCallback);
        }
        private void HideKnowledgeSelector()
        {
            knowledgeSelectorUI.gameObject.SetActive(false);
        }

        public void ToggleStandardVerbs(bool doOverride)
        {
            SystemConversation.Instance.ToggleStandardVerbs(doOverride);
        }

        public void AddCustomPlayerOption(string buttonText, Action buttonAction)
        {
            windowConversation.AppendConversationButton(buttonText, buttonAction);
        }

        /// <summary>
        /// Reads maxStamina at the moment of the change, so the bar uses the current maximum.
        /// </summary>
        public void StaminaAdjustment(int value)
        {
			SetStaminaUI(value, Game.Instance.player.maxStamina);
        }

        public void WellbeingAdjustment(int value)
        {
            SetWellbeingUI(value);
        }
        
        /// <summary>
        /// The fill is current over max, so 40 of 80 gives 0.5. The local string staminaTxt hides
        /// the field of the same name, which is why the label is reached through this.staminaTxt.
        /// </summary>
        public void SetStaminaUI(float currentStamina, float maxStamina)
        {
            staminaFillImage.fillAmount = (currentStamina / maxStamina);
            string staminaTxt = Defiance.utility.Truncate(currentStamina).ToString();
            staminaTooltip.helpText = "Stamina: " + staminaTxt;
            this.staminaTxt.text = staminaTxt;
        }

        /// <summary>
        /// The fill divides by Constants.WellBeingMax, while the tooltip shows the raw value over a
        /// fixed 100, as in "Wellbeing: 45/100". The label is rounded with N0.
        /// </summary>
        public void SetWellbeingUI(float wellbeing)
        {
            wellbeingFillImage.fillAmount = wellbeing/Constants.WellBeingMax;
            wellbeingTxt.text = wellbeing.ToString("N0");
            wellbeingTooltip.helpText = "Wellbeing: " + wellbeing + "/100";
        }

        public Vector3 GetRectTransformPosition(RectTransform rectTransform, Vector2? percentageOffset = null)
        {
            return rectTransform.position;
        }

        /// <summary>
        /// Shows the adjustment as yellow floating text at the stamina bar, and returns early if
        /// the bar has no RectTransform.
        /// </summary>
        public void OnAdjustStamina(float adjustment)
        {
            if (staminaFillImage.rectTransform == null) return;

            Vector2 percentage = new Vector3(.75f, .75f);
            var position = GetRectTransformPosition(staminaFillImage.rectTransform, percentage);
            
            UIFloatingTextPool.Create("floatingtext-player", adjustment.ToString(), position, Color.yellow);
        }

        /// <summary>
        /// Every click stops the map button highlight. The dungeon map is toggled only while the
        /// player is in a dungeon; elsewhere nothing more happens.
        /// </summary>
        public void ToggleMap()
        {
            StopHighlightMapButton();
            if (Game.Instance.player.IsInDungeon())
            {
                if (Game.Instance.IsDungeonMapShowing)
                {
                    HideDungeonMap();
                }
                else
                {
                    ShowDungeonMap();
                }
            }
        }

        /// <summary>
        /// The scene object is activated before the UI refresh, and HideHexMap deactivates it after
        /// the UI hide. RunUIUpdates chooses between the two.
        /// </summary>
        public void ShowOrRefreshHexMap()
        {
            sceneHexMap.gameObject.SetActive(true);
            hexMapUI.ShowAndRefresh();
        }

        public void HideHexMap()
        {
            hexMapUI.Hide();
            sceneHexMap.gameObject.SetActive(false);
        }

        /// <summary>
        /// The arrow clicks are only rebroadcast as messages; this class does not move between
        /// levels itself.
        /// </summary>
        public void DungeonUpArrowClicked()
        {
            Messenger.Broadcast(Events.DungeonUpArrowClicked);
        }

        public void DungeonDownArrowClicked()
        {
            Messenger.Broadcast(Events.DungeonDownArrowClicked);
        }

        public void ToggleCharacterSheet()
        {
            CharacterSheet.OpenCharacterSheet();
        }

        /// <summary>
        /// The Set variants pass true as OpenToTab's second argument, while the Toggle variants
        /// below leave it at its default.
        /// </summary>
        public void SetTabCore()
        {
            CharacterSheet.OpenToTab(CharacterSheet.MenuState.Core, true);
        }

        public void SetTabKnowledge()
        {
            CharacterSheet.OpenToTab(CharacterSheet.MenuState.Knowledge, true);
        }

        public void ToggleTabCore()
        {
            CharacterSheet.OpenToTab(CharacterSheet.MenuState.Core);
        }

        public void ToggleTabMagic()
        {
            CharacterSheet.OpenToTab(CharacterSheet.MenuState.Magic);
        }

        public void ToggleTabQuest()
        {
            CharacterSheet.OpenToTab(CharacterSheet.MenuState.Quest);
        }

        public void ToggleTabRelationship()
        {
            CharacterSheet.OpenToTab(CharacterSheet.MenuState.Relationships);
        }

        public void ToggleTabLegacy()
        {
            CharacterSheet.OpenToTab(CharacterSheet.MenuState.Legacy);
        }

        /// <summary>
        /// Opens the in-game settings window when none exists and otherwise cancels the open one,
        /// so the same input opens and closes it.
        /// </summary>
        public void ToggleGameMenu()
        {
            if (WindowSettings.instance == null)
            {
                WindowSettings.Create();    // In-game menu.
            }
            else
            {
                WindowSettings.instance.CancelSettings();
            }
        }

        /// <summary>
        /// The picker is activated before Init receives the filter data.
        /// </summary>
        private void ShowFilteredItemPicker(FilteredItemPickerData filterData)
        {
            itemPicker.gameObject.SetActive(true);
            itemPicker.Init(filterData);
        }

        private void HideFilteredItemPicker ()
        {
            itemPicker.gameObject.SetActive(false);
        }

        /// <summary>
        /// The editor opens only when the feature toggle for that kind of character is on:
        /// PlayerEditing for the player, NPCEditing for anyone else. With the toggle off, nothing
        /// opens and no save handler is attached.
        /// </summary>
        public void OpenWindowCharacterEditor(Character character)
        {
            bool isPlayer = character is Player;
            WindowCharacterEditor editor = null;
            if (isPlayer)
            {
                if (Constants.FeatureToggles.PlayerEditing)
                {
                    editor = WindowCharacterEditor.CreateForPlayer(transform, character);
                }
            }
            else if (Constants.FeatureToggles.NPCEditing)
            {
                editor = WindowCharacterEditor.CreateForCharacter(transform, character);
            }

            if (editor == null)
            {
                return;
            }

            editor.OnSaveChanges += OnWindowCharacterEditorSaveChanges;
        }
        /// <summary>
        /// Applies the edited first name, last name and portrait path to the character the editor
        /// was opened for.
        /// </summary>
        private void OnWindowCharacterEditorSaveChanges(WindowCharacterEditor.PayloadOnSaveChanges payload)
        {
            payload.character.UpdateName(payload.firstName, payload.lastName);
            payload.character.SetPortraitOverride(payload.portraitPath);
        }

        /// <summary>
        /// Follows the current scene's ShouldDarkenBehindHUD, so currentScene must be set. If the
        /// panel was not found in Awake, an error is logged, with code 86 when enabling and 87 when
        /// disabling, and the method returns.
        /// </summary>
        public void RefreshDarkenedHUD()
        {
            if (currentScene.ShouldDarkenBehindHUD())
            {
                if (darkenImagePanel)
                {
                    darkenImagePanel.SetActive(true);
                    return;
                }
                DLogger.Error(86, "Unable to enable the darkened background.", ErrorSeverity.RecoverableError, ProcessTag.Scene);
            }
            else
            {
                if (darkenImagePanel)
                {
                    darkenImagePanel.SetActive(false);
                    return;
                }
                DLogger.Error(87, "Unable to disable the darkened background.", ErrorSeverity.RecoverableError, ProcessTag.Scene);
            }
        }
        
        /// <summary>
        /// Static toggle for the whole HUD. Deactivating runs OnDisable, which drops the message
        /// subscriptions and destroys the creature list; reactivating runs OnEnable, which rebuilds
        /// them. Does nothing before a HUD exists.
        /// </summary>
        public static void SetActive(bool isActive)
        {
            if (instance == null)
            {
                return;
            }
            instance.gameObject.SetActive(isActive);
        }
    }
}
