/*
 * Runs a tabbed character window with one static instance. OpenToTab or OpenCharacterSheet spawns
 * it from a prefab under the window container, and Close destroys it. Tab buttons and the static
 * openers all go through ToggleMenuTab. It either closes the window when the current tab is asked
 * for again, or calls ChangeState. ChangeState hides the other tab panels, records the static
 * state, and lets TimedUpdate rebuild and show the chosen panel from Game.Instance data, mostly by
 * clearing children and spawning ImageNameValueUI rows. Hunger, equipment and inventory events
 * keep the Core tab and paper doll current while the window is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using Defiance;
using Object = UnityEngine.Object;
using DG.Tweening;
using QFSW.QC;
using TMPro;
using Archmage.ChunkyMageTower;
using Archmage.Combat;
using Archmage.UI;
using Archmage.GameSaveSystems;
using Archmage.Legacy;

namespace Archmage
{
    public class CharacterSheet : MonoBehaviour
    {
        /// <summary>
        /// Tab identifiers; Legacy is pinned to 9, so no member has the value 8.
        /// </summary>
        public enum MenuState
        {
            Core,
            Quest,
            Wealth,
            Relationships,
            Followers,
            Magic,
            Notes,
            Knowledge,
            Legacy = 9,
        }

        public enum SchoolFilter
        {
            Fire = 0,
            Ice = 1,
            Storm = 2,
            Earth = 3,
            Arcane = 4,
            Any = 5
        }

        public TextMeshProUGUI output;
        /// <summary>
        /// Static, so the last shown tab outlives the window instance; OpenCharacterSheet reopens
        /// on whatever tab this holds.
        /// </summary>
        public static MenuState state;

        [SerializeField, GetByTag("Core Panel")] GameObject CorePanelGo;
        [SerializeField, GetByTag("Arcane Spell Power")] private ImageNameValueUI ArcaneSpellPower;
        [SerializeField, GetByTag("Fire Spell Power")] private ImageNameValueUI FireSpellPower;
        [SerializeField, GetByTag("Storm Spell Power")] private ImageNameValueUI StormSpellPower;
        [SerializeField, GetByTag("Ice Spell Power")] private ImageNameValueUI IceSpellPower;
        [SerializeField, GetByTag("Earth Spell Power")] private ImageNameValueUI EarthSpellPower;
        [SerializeField, GetByTag("Player Silouette")] private Image playerSilhouetteImage;
        [SerializeField, GetByTag("Player Spell BG")] private Image playerSpellBG;
        [SerializeField, GetByTag("Player Spell BG Icon")] private Image playerSpellBGIcon;
        [SerializeField, GetByTag("Player Life")] private ImageNameValueUI AgeRow;
        [SerializeField, GetByTag("Player Hunger")] private ImageNameValueUI HungerRow;
        [SerializeField, GetByTag("Player Wellbeing")] private ImageNameValueUI WellbeingRow;
        [SerializeField, GetByTag("Player Skills Content")] private GameObject skillsParentGo;
        [SerializeField, GetByTag("Player Details Content")] private GameObject DetailsParentGo;
        [SerializeField, GetByTag("Player Factions Content")] private GameObject FactionsParentGo;

        [Header("Wealth Linkage")]
        public GameObject WealthGo;
        public Transform ledgerPanel;
        public GameObject ledgerHeaderGO;
        public GameObject ledgerGroupGO;
        public GameObject ledgerAssetGO;
        public Transform ledgerTotalPanel;
        public GameObject ledgerTotalGO;
        public Transform DraftCreaturesPanel;
        public GameObject draftCreatureGO;
        public Transform buildingsPanel;
        public GameObject buildingAssetGO;
        public TextMeshProUGUI yearToDateHeaderTxt;
        
        [Header("Quest Linkage")]
        public GameObject QuestGo;
        public GameObject QuestListGo;
        /// <summary>
        /// Holds the quest buttons spawned by UpdateQuestScreen so that ClearList can destroy them
        /// before the next rebuild.
        /// </summary>
        public List<NewsItemDetail> questList;
        [SerializeField, GetByTag("Relationships Screen")] Archmage.RelationshipsTab.WindowRelationshipsTab relationshipsTab;
        [SerializeField, GetByTag("Legacy Screen")] WindowLegacyPanel legacyTab;

        [Header("Followers Linkage")]
        public GameObject FollowersGo;

        [Header("Magic Linkage")]
        [GetByTag("Magic Tab Parent GameObject")]
        public GameObject MagicGo;
        Spell selectedSpell;
        public Transform upgradeTransform;
        public Transform studyProgressTransform;
        [SerializeField, GetByTag("NotesPanel")] GameObject notesGo;
        [SerializeField, GetByTag("NotesInput")] TMP_InputField notesText;

        [Header("Knowledge Linkage")]
        public GameObject KnowledgeGo;
        public KnowledgeSelectorUI knowledgeUI;
        
        [Header("button Linkage")]
        [SerializeField, GetByTag("ButtonTabCore")] private Button coreButton;
        [SerializeField, GetByTag("ButtonTabWealth")] private Button wealthButton;
        [SerializeField, GetByTag("ButtonTabQuests")] private Button questButton;
        [SerializeField, GetByTag("ButtonTabRelationships")] private Button relationshipsButton;
        [SerializeField, GetByTag("ButtonTabFollowers")] private Button followersButton;
        [SerializeField, GetByTag("ButtonTabMagic")] private Button magicButton;
        [SerializeField, GetByTag("MagicTabScript")] private MagicProgressionTab magicTab;
        [SerializeField, GetByTag("ButtonTabNotes")] private Button notesButton;
        [SerializeField, GetByTag("ButtonTabKnowledge")] private Button knowledgeButton;
        [SerializeField, GetByTag("ButtonTabLegacy")] private Button legacyButton;


        [SerializeField, GetByTag("PaperDollManager")] PaperDollManager paperDollManager;
        [SerializeField, GetByTag("PlayerName")] TMP_Text playerName;

        

        /// <summary>
        /// Every tab button handler passes dontClose as true, so clicking the tab that is already
        /// shown refreshes it instead of closing the window.
        /// </summary>
        private void SetTabCore()
        {
            ToggleMenuTab(MenuState.Core, true);
        }

        private void SetTabWealth()
        {
            ToggleMenuTab(MenuState.Wealth, true);
        }
        private void SetTabQuest()
        {
            ToggleMenuTab(MenuState.Quest, true);
        }

        private void SetTabFollowers()
        {
            ToggleMenuTab(MenuState.Followers, true);
        }

        private void SetTabRelationship()
        {
            ToggleMenuTab(MenuState.Relationships, true);
        }
        private void SetTabMagic()
        {
            ToggleMenuTab(MenuState.Magic, true);
        }

        private void SetTabNotes()
        {
            ToggleMenuTab(MenuState.Notes, true);
        }

        private void SetTabKnowledge()
        {
            ToggleMenuTab(MenuState.Knowledge, true);
        }

        private void SetTabLegacy()
        {
            ToggleMenuTab(MenuState.Legacy, true);
        }


        /// <summary>
        /// Listeners added here live for the whole object lifetime; the Messenger listener is
        /// removed in OnDestroy, while button listeners go away with the buttons.
        /// </summary>
        public void Awake()
        {
            Messenger<Inventory[]>.AddListener(Events.UpdateInventory, HandleInventoryChange);
            this.notesText.gameObject.AddComponent<TriggerSteamDeckOnScreenKeyboard>();
            coreButton.onClick.AddListener(SetTabCore);
            wealthButton.onClick.AddListener(SetTabWealth);
            questButton.onClick.AddListener(SetTabQuest);
            relationshipsButton.onClick.AddListener(SetTabRelationship);
            followersButton.onClick.AddListener(SetTabFollowers);
            magicButton.onClick.AddListener(SetTabMagic);
            notesButton.onClick.AddListener(SetTabNotes);
            knowledgeButton.onClick.AddListener(SetTabKnowledge);
            legacyButton.onClick.AddListener(SetTabLegacy);
        }

        /// <summary>
        /// Player events are subscribed on enable and unsubscribed on disable, so a hidden window
        /// does no updates; the name and subscriptions are skipped when no player exists yet.
        /// </summary>
        public void OnEnable()
        {
            // Each edit of the notes field is written straight into Game.Instance.playerNotes
            // through RecordNotes, so there is no separate save step for notes.
            this.notesText.onValueChanged.AddListener(this.RecordNotes);
            this.knowledgeButton.gameObject.SetActive(Constants.FeatureToggles.KnowledgeSystem);
            this.wealthButton.gameObject.SetActive(Constants.FeatureToggles.WealthSystem);
            
            if (Game.Instance?.player != null)
            {
                playerName.text = Game.Instance?.player?.FullName ?? "UNSET";
                Game.Instance.player.HungerHasChanged += this.OnHungerChanged;
                Game.Instance.player.OnChangeEquipment += UpdateCoreTabSkills;
            }
        }

        /// <summary>
        /// Must mirror OnEnable exactly; otherwise the player would keep calling into a disabled or
        /// destroyed sheet.
        /// </summary>
        public void OnDisable()
        {
            this.notesText.onValueChanged.RemoveListener(this.RecordNotes);

            if (Game.Instance?.player != null)
            {
                Game.Instance.player.HungerHasChanged -= this.OnHungerChanged;
                Game.Instance.player.OnChangeEquipment -= UpdateCoreTabSkills;
            }
        }

        private void OnDestroy()
        {
            // The Messenger registration from Awake has to be removed here, or the inventory event
            // would keep a reference to the destroyed sheet.
            Messenger<Inventory[]>.RemoveListener(Events.UpdateInventory, HandleInventoryChange);
        }

        /// <summary>
        /// Refreshes the paper-doll slots only for inventory updates that involve the player's bag
        /// or equipment inventory; when ContainsNone is true for both, nothing is redrawn.
        /// </summary>
        private void HandleInventoryChange(Inventory[] inventories)
        {
            if(Game.Instance.player == null)
                return;
            
            if (inventories.ContainsNone(Game.Instance.player.inventory,
                    Game.Instance.player.EquipmentManager.equipmentInventory))
                return;

            paperDollManager.UpdateSlots();
        }

        /// <summary>
        /// Hunger changes redraw the whole Core screen, but UpdateCoreScreen returns at once unless
        /// Core is the current tab.
        /// </summary>
        private void OnHungerChanged(object sender, EventArgs e)
        {
            UpdateCoreScreen();
        }

        /// <summary>
        /// Order matters: other panels are hidden first, then the static state is set, and
        /// TimedUpdate reads that state to pick the panel to fill and activate.
        /// </summary>
        public void ChangeState(MenuState tab)
        {
            ClearStateOfAllBut(tab);

            state = tab;
            TimedUpdate();
        }

        /// <summary>
        /// Deactivates every tab panel except the requested one; the requested panel is left as it
        /// is and turned on later by TimedUpdate.
        /// </summary>
        private void ClearStateOfAllBut(MenuState tab)
        {
            if(tab != MenuState.Core)
                CorePanelGo.SetActive(false);

            if (tab != MenuState.Wealth)
                WealthGo.SetActive(false);

            if(tab != MenuState.Quest)
                QuestGo.SetActive(false);

            if (tab != MenuState.Relationships)
                relationshipsTab.gameObject.SetActive(false);

            if (tab != MenuState.Legacy)
                legacyTab.gameObject.SetActive(false);

            if(tab != MenuState.Relationships)
                relationshipsTab.gameObject.SetActive(false);

            if(tab != MenuState.Followers)
                FollowersGo.SetActive(false);

            if(tab != MenuState.Magic)
                MagicGo.SetActive(false);

            if (tab != MenuState.Notes)
                notesGo.SetActive(false);

            if (tab != MenuState.Knowledge)
                KnowledgeGo.SetActive(false);
        }

        /// <summary>
        /// Builds and shows the panel for the current static state. Core, Relationships and Legacy
        /// mark their button by swapping in its pressed sprite, while the other tabs call Select on
        /// their button. Followers has no content refresh here; its panel is only activated.
        /// </summary>
        private void TimedUpdate()
        {
            if (state == MenuState.Core)
            {
                this.coreButton.image.sprite = this.coreButton.spriteState.pressedSprite;
                UpdateCoreScreen();
                CorePanelGo.SetActive(true);
            }

            if (state == MenuState.Quest)
            {
                questButton.Select();
                QuestGo.SetActive(true);
                UpdateQuestScreen();
            }

            if (state == MenuState.Wealth)
            {
                wealthButton.Select();

                UpdateWealthScreen();
                WealthGo.SetActive(true);
            }
            
            if (state == MenuState.Relationships)
            {
                this.relationshipsButton.image.sprite = this.relationshipsButton.spriteState.pressedSprite;
                // The relationships tab is reinitialised from the current player on every visit
                // rather than keeping earlier data.
                relationshipsTab.Initialize(Game.Instance.player);
                this.relationshipsTab.gameObject.SetActive(true);
            }

            if (state == MenuState.Legacy)
            {
                this.legacyButton.image.sprite = this.legacyButton.spriteState.pressedSprite;
                // The legacy tab is rebuilt from a fresh payload from LegacyManager each time it
                // is opened.
                legacyTab.Initialize(LegacyManager.GetPlayerLegacyPayload());
                this.legacyTab.gameObject.SetActive(true);
            }

            if(state == MenuState.Followers)
            {
                followersButton.Select();
                FollowersGo.SetActive(true);
            }

            if(state == MenuState.Magic)
            {
                magicButton.Select();
                UpdateMagicScreen();
                MagicGo.SetActive(true);
            }

            if (state == MenuState.Notes)
            {
                notesButton.Select();
                UpdateNotesScreen();
                notesGo.SetActive(true);
            }

            if (state == MenuState.Knowledge)
            {
                knowledgeButton.Select();
                UpdateKnowledgeScreen();
                KnowledgeGo.SetActive(true);
            }
        }

        /// <summary>
        /// Asking for the tab that is already current closes the window unless dontClose is set.
        /// For example, with state Magic, ToggleMenuTab(Magic) closes the window and
        /// ToggleMenuTab(Magic, true) just refreshes Magic.
        /// </summary>
        private void ToggleMenuTab(MenuState menuState, bool dontClose = false)
        {
            if (!dontClose && state == menuState)
            {
                Close();
                return;
            }

            ChangeState(menuState);
        }

        /// <summary>
        /// Fills the Core tab: age and birth date, hunger and wellbeing bars, one level per magic
        /// school, silhouette and school backdrop sprites, skills, and detail rows.
        /// </summary>
        public void UpdateCoreScreen()
        {
            if (state != MenuState.Core)
                return;

            Player player = Game.Instance.player;
            AgeRow.SetText1(player.Get<WorldDate>(Facts.birth).ToString());
            AgeRow.SetText2($"{player.GetAge()} years");

            float hunger = player.Hunger;
            HungerRow.SetText1(hunger.ToString());
            HungerRow.SetText2(player.GetHungerStatus());
            // The fill is hunger measured against Constants.HungerMaxThreshold; wellbeing below
            // uses Constants.WellBeingMax the same way.
            HungerRow.SetImageFill(hunger, Constants.HungerMaxThreshold);

            float wellbeing = player.Wellbeing;
            WellbeingRow.SetText1(wellbeing.ToString());
            WellbeingRow.SetText2(Character.WellbeingAsString(player.GetWellbeingStatus()));
            WellbeingRow.SetImageFill(wellbeing, Constants.WellBeingMax);

            // Each school is mapped to its stat through Game.GetStatFromSchool, and the shown
            // number is that stat's experience level, not a raw stat value.
            ExpController arcaneExp = player.statExp.GetExpController(Game.GetStatFromSchool(School.Arcane));
            ExpController fireExp = player.statExp.GetExpController(Game.GetStatFromSchool(School.Fire));
            ExpController stormExp = player.statExp.GetExpController(Game.GetStatFromSchool(School.Storm));
            ExpController iceExp = player.statExp.GetExpController(Game.GetStatFromSchool(School.Ice));
            ExpController earthExp = player.statExp.GetExpController(Game.GetStatFromSchool(School.Earth));
            ArcaneSpellPower.SetText1(arcaneExp.GetLevel().ToString());
            FireSpellPower.SetText1(fireExp.GetLevel().ToString());
            StormSpellPower.SetText1(stormExp.GetLevel().ToString());
            IceSpellPower.SetText1(iceExp.GetLevel().ToString());
            EarthSpellPower.SetText1(earthExp.GetLevel().ToString());


            string spriteSilhouettePath = "UI/Character/" + player.silhouettePath;
            playerSilhouetteImage.sprite = SpriteCache.GetImage(spriteSilhouettePath);

            // The backdrop sprite paths come from the main school's name; if MainSpellSchool gives
            // Fire, the paths are UI/Character/FireBG and UI/Character/FireBGIcon.
            string bestSchool = player.MainSpellSchool().ToString();
            string spriteBGPath = "UI/Character/" + bestSchool + "BG";
            playerSpellBG.sprite = SpriteCache.GetImage(spriteBGPath);

            string spriteBGIconPath = "UI/Character/" + bestSchool + "BGIcon";
            playerSpellBGIcon.sprite = SpriteCache.GetImage(spriteBGIconPath);

            // The equipment argument comes from the OnChangeEquipment event signature; a direct
            // refresh like this one passes null.
            UpdateCoreTabSkills(null);

            // Details
            GetRow(DetailsParentGo, "Trade Counters", "UI/DetailRow").SetText2(Game.Instance.player.persuadeChecks.ToString());
            
            // Only interests the player knows are listed. Rows are looked up by their Interest:
            // label and hidden, not destroyed, when the score is 0, so they can reappear on a
            // later refresh.
            foreach (string s in player.Interests.interests.Keys)
            {
                if (player.Interests.interests[s].known == false)
                    continue;

                string interestName = "Interest: " + s;
                ImageNameValueUI imageNameValueUI = GetRow(DetailsParentGo, interestName, "UI/DetailRow");
                imageNameValueUI.gameObject.SetActive(player.Interests.interests[s].score != 0);
                imageNameValueUI.SetText1(interestName);
                imageNameValueUI.SetText2(Interests.ScoreToDisplay(player.Interests.interests[s].score, false, true));
            }
        }

        /// <summary>
        /// Rebuilds the skills list from scratch on every call: old rows are destroyed, and stats
        /// flagged for the Core tab are listed in display-name order.
        /// </summary>
        public void UpdateCoreTabSkills(Equipment equipment)
        {
            Player player = Game.Instance.player;

            List<StatData> statDatas = Combat.Stats.GetAllStats();
            statDatas.RemoveAll(x => x.showInCoreTab == false);
            statDatas = statDatas.OrderBy(x => x.GetDisplayName()).ToList();

            skillsParentGo.transform.DestroyAllChildren();

            foreach (StatData statData in statDatas)
            {
                // Stats whose amount is below 1 get no row at all, so a skill at 0 disappears from
                // the list.
                int amount = statData.GetAmount(null, player, player.GetOwnerContext());

                if (amount < 1)
                    continue;

                string name = statData.GetDisplayName();
                ImageNameValueUI imageNameValueUI = this.InstantiateImageNameValue("UI/FillBarRow", skillsParentGo.transform);
                string text2 = amount.ToString();
                imageNameValueUI.SetText1(name);
                imageNameValueUI.SetText2(text2);

                // Stats with an experience track show progress toward the next level, for example
                // 30 of 100 XP as a 30 percent fill; entries with Stat.None get an empty bar
                // through 0 out of 1.
                if (statData.stat != Stat.None)
                {
                    (int currentXP, int neededXP) = player.GetStats().GetStatExpProgress(statData.stat);
                    imageNameValueUI.SetImageFill(currentXP, neededXP);
                }
                else
                {
                    imageNameValueUI.SetImageFill(0, 1);
                }
            }
        }

        /// <summary>
        /// Finds a row under parentGo whose first text equals name, including inactive children so
        /// hidden rows are reused. If none is found, it spawns the prefab at resourcesPath and
        /// labels it with name. When several rows share a label, the first one found wins.
        /// </summary>
        ImageNameValueUI GetRow(GameObject parentGo, string name, string resourcesPath)
        {
            ImageNameValueUI imageNameValueUI = null;
            
            foreach (ImageNameValueUI ui in parentGo.GetComponentsInChildren<ImageNameValueUI>(true))
            {
                if (ui.Text1.text == name)
                {
                    imageNameValueUI = ui;
                    break;
                }
            }

            if (imageNameValueUI == null)
            {
                imageNameValueUI = this.InstantiateImageNameValue(resourcesPath, parentGo.transform);
                imageNameValueUI.SetText1(name);
            }
            return imageNameValueUI;
        }

        /// <summary>
        /// Rebuilds the quest list: previous buttons are destroyed, then one button is made per
        /// visible active quest.
        /// </summary>
        void UpdateQuestScreen()
        {
            ClearList(questList);

            // A quest with no current phase is skipped, because the null result of ?.hideLog does
            // not equal false. Abandoned quests are also skipped. Quests without a due date sort
            // last through int.MaxValue; for example, due dates at minute 500 and 200 plus one
            // undated quest give 200, 500, then the undated one.
            var activeQuests = QuestSystem.Instance.activeQuests
                .Where(quest => quest.CurrentPhase?.hideLog == false)
                .Where(quest => !QuestSystem.Instance.abandonedQuests.Contains(quest.guid))
                .OrderBy(x => x.dueDate == null ? int.MaxValue : x.dueDate.pureMinutes);

            foreach (Quest quest in activeQuests)
            {
                GameObject newsInstance = Instantiate(Resources.Load("UI/QuestButton") as GameObject, QuestListGo.transform);
                NewsItemDetail detail = newsInstance.GetComponent<NewsItemDetail>();

                questList.Add(detail);

                // Without a quest giver, the character portrait is swapped for the placeholder
                // object.
                if (quest.questGiver == null)
                {
                    detail.characterDisplay.gameObject.SetActive(false);
                    detail.characterPlaceholder.SetActive(true);
                }
                else
                {
                    detail.characterDisplay.gameObject.SetActive(true);
                    detail.characterDisplay.SetCharacter(quest.questGiver);
                    detail.characterPlaceholder.SetActive(false);
                }


                detail.SetQuestData(quest);
            }
        }

        /// <summary>
        /// The wealth tab is built in four parts, each of which first clears its own panel.
        /// </summary>
        private void UpdateWealthScreen()
        {
            UpdateLedger();

            UpdateTotals();

            UpdateDraftCreatures();

            UpdateBuildings();
        }

        /// <summary>
        /// Rebuilds the ledger: one header, then for every LedgerCategory value a group row
        /// followed by that category's entries for the current year.
        /// </summary>
        private void UpdateLedger()
        {
            UnityUtility.DestroyChildrenOf(ledgerPanel);

            yearToDateHeaderTxt.text = "Monthly Finances";

            Instantiate(ledgerHeaderGO, ledgerPanel);

            foreach (LedgerCategory ledgerGroup in Enum.GetValues(typeof(LedgerCategory)))
            {
                ImageNameValueUI imageNameValueUI = this.InstantiateImageNameValue(ledgerGroupGO, ledgerPanel, ledgerGroup.ToString());

                IEnumerable<LedgerEntry> entries = Game.Instance.ledger.Fetch(Game.Instance.Now.Year, ledgerGroup);

                foreach (LedgerEntry entry in entries)
                {
                    // Entries where both income and expense are 0 are left out. The expense goes
                    // in the second text and the income in the third.
                    if(entry.income != 0 || entry.expense != 0)
                        this.InstantiateImageNameValue(ledgerAssetGO, ledgerPanel, entry.subcategory.ToString(), entry.expense.ToString(), entry.income.ToString());
                }

                if(ledgerGroup == LedgerCategory.Followers)
                {
                    // Add commitments to followers that may not be recorded on ledger. Important for scenarios
                    // where wagers are placed mid-month and fees haven't been processed yet.
                    foreach (Commitment commitment in Game.Instance.player.commitments)
                    {
                        // Only follower commitments are added, each shown as a negative amount due
                        // on the next process date with +0 income.
                        if (commitment.type != Commitment.Type.Follower)
                            continue;

                        this.InstantiateImageNameValue(ledgerAssetGO, ledgerPanel, commitment.to.NameEx, $"-{commitment.GetGoldAmountDueOnNextProcessDate()}", "+0");
                    }
                }
            }
        }

        /// <summary>
        /// Shows two totals: all gold from Game.Instance.TotalGold and the gold carried in the
        /// player's inventory.
        /// </summary>
        private void UpdateTotals()
        {
            UnityUtility.DestroyChildrenOf(ledgerTotalPanel);

            // total
            this.CreateTotal("TOTAL", Game.Instance.TotalGold().ToString());

            // on person
            this.CreateTotal("ON HAND", Game.Instance.player.inventory.Gold.ToString());
        }

        private void CreateTotal(string Label, string amountTxt)
        {
            this.InstantiateImageNameValue(ledgerTotalGO, ledgerTotalPanel, Label, amountTxt);
        }

        private void UpdateDraftCreatures()
        {
            UnityUtility.DestroyChildrenOf(DraftCreaturesPanel);
        }

        /// <summary>
        /// Lists one row per tower returned by MageTowers.GetMyTowers, labelled MAGE TOWER with the
        /// tower's name.
        /// </summary>
        private void UpdateBuildings()
        {
            UnityUtility.DestroyChildrenOf(buildingsPanel);
            foreach (MageTower tower in MageTowers.GetMyTowers())
            {
                this.InstantiateImageNameValue(buildingAssetGO, buildingsPanel, "MAGE TOWER", tower.name);
            }
        }

        /// <summary>
        /// Convenience overload that loads the prefab from Resources by path and hands it to the
        /// GameObject overload.
        /// </summary>
        private ImageNameValueUI InstantiateImageNameValue(string resourcesPath, Transform parent, string text1 = "", string text2 = "", string text3 = "",
            string text4 = "", string image = "")
        {
            return this.InstantiateImageNameValue(Resources.Load<GameObject>(resourcesPath), parent, text1, text2, text3, text4, image);
        }

        /// <summary>
        /// Spawns the prefab under parent and fills its four texts. If the prefab has no
        /// ImageNameValueUI, it returns null, but the spawned object stays in the hierarchy.
        /// </summary>
        private ImageNameValueUI InstantiateImageNameValue(GameObject GOToInstantiate, Transform parent, string text1 = "", string text2 = "", string text3 = "",
            string text4 = "", string image = "")
        {
            GameObject GOinstance = Instantiate(GOToInstantiate, parent);

            ImageNameValueUI requestTemplate = GOinstance.GetComponent<ImageNameValueUI>();

            if (requestTemplate == null)
                return null;

            requestTemplate.SetText1(text1);
            requestTemplate.SetText2(text2);
            requestTemplate.SetText3(text3);
            requestTemplate.SetText4(text4);

            // The image is set only when a name is given and the row has an image component, and
            // it is enabled first so that the sprite shows.
            if (image != string.Empty && requestTemplate.image != null)
            {
                requestTemplate.image.enabled = true;
                requestTemplate.SetImage(image);
            }

            return requestTemplate;
        }

        void UpdateMagicScreen()
        {
            UpdateMagicSelection();
        }

        /// <summary>
        /// The Magic tab's content is loaded entirely by MagicProgressionTab.LoadWindow.
        /// </summary>
        public void UpdateMagicSelection()
        {
            magicTab.LoadWindow();
        }

        /// <summary>
        /// Lists books in the player's inventory that have some study progress, most advanced
        /// first, each with a fill of studyProgress out of totalStudyTime.
        /// </summary>
        void UpdateStudyPanel()
        {
            UnityUtility.DestroyChildrenOf(studyProgressTransform);

            foreach(Book book in Game.Instance.player.inventory.GetItemsOfType(typeof(Book)).OfType<Book>().Where(x => x.studyProgress > 0).OrderByDescending(x => x.studyProgress).ToList())
            {
                // SetImageFill is called directly on the result, so the UI/ProgressItemRowUI
                // prefab must carry an ImageNameValueUI or this line throws.
                this.InstantiateImageNameValue("UI/ProgressItemRowUI", studyProgressTransform, book.GetName()).SetImageFill(book.studyProgress, book.totalStudyTime);
            }
        }

        /// <summary>
        /// Loads the stored notes into the field each time the Notes tab opens.
        /// </summary>
        void UpdateNotesScreen()
        {
            notesText.text = Game.Instance.playerNotes;
        }

        public void RecordNotes(string value)
        {
            Game.Instance.playerNotes = value;
        }
        void UpdateKnowledgeScreen()
        {
            knowledgeUI.UpdateKnowledgeScreen(false);
        }

        /// <summary>
        /// Destroys the GameObject of each tracked entry, then empties the list so stale references
        /// are not destroyed twice.
        /// </summary>
        void ClearList(List<NewsItemDetail> destroyList)
        {
            foreach (NewsItemDetail detail in destroyList)
            {
                GameObject d = detail.gameObject;
                
                Destroy(d);
            }
            destroyList.Clear();
        }

        /// <summary>
        /// The single open sheet; null means no window exists, which is exactly what IsOpen
        /// reports.
        /// </summary>
        private static CharacterSheet instance;

        public static bool IsOpen()
        {
            return instance != null;
        }

        /// <summary>
        /// Destroys the shared instance and clears the reference, so the next open call spawns a
        /// new window. The static state is kept.
        /// </summary>
        void Close()
        {
            Destroy(instance.gameObject);
            instance = null;
        }

        /// <summary>
        /// Forces the Core tab open without closing, then highlights the paper-doll slots that fit
        /// the dragged item. UIButton.CurrentTarget is expected to be an ItemButton.
        /// </summary>
        public static void OnDragStart(UIButton button)
        {
            OpenToTab(MenuState.Core, true);
            ItemButton itemButton = (UIButton.CurrentTarget as ItemButton);
            instance.paperDollManager.HighlightValidSlots(itemButton.ReferenceItem);
        }

        /// <summary>
        /// Assumes a sheet is open; OnDragStart guarantees one by opening it.
        /// </summary>
        public static void OnDragEnd(UIButton button)
        {
            instance.paperDollManager.UnhighlightValidSlots();
        }

        /// <summary>
        /// When no window exists, one is spawned and dontClose is forced to true. This stops a
        /// request for the tab already held in the static state from closing the brand-new window.
        /// </summary>
        public static void OpenToTab(MenuState menuState, bool dontClose = false)
        {
            if (instance == null)
            {
                instance = ResourceLoader.GetPrefabInstance<CharacterSheet>(WindowContainer.Get(), "UI/Windows/WindowCharacterSheet");
                dontClose = true;
            }

            instance.ToggleMenuTab(menuState, dontClose);
        }

        /// <summary>
        /// Works as a toggle on the last shown tab. With no window, it spawns one and shows that
        /// tab. With a window open, dontClose is forced false, and because the requested tab equals
        /// state, ToggleMenuTab closes the window.
        /// </summary>
        public static void OpenCharacterSheet(bool dontClose = false)
        {
            if (instance == null)
            {
                instance = ResourceLoader.GetPrefabInstance<CharacterSheet>(WindowContainer.Get(), "UI/Windows/WindowCharacterSheet");
                dontClose = true;
            }
            else
            {
                dontClose = false;
            }

            instance.ToggleMenuTab(state, dontClose);
        }
    }
}
