/*
 * Shows one Character in a UI panel. It fills status, interest and history text from that
 * character's data, and it colours a social bar and mood icon by the character's relationship to
 * Game.Instance.relativeCharacter. While a character and social bar are assigned, it refreshes
 * them and a hover tooltip every frame. Drop-down menus are coordinated across instances through
 * the Messenger ToggleOtherDropDowns event, so opening one hides the others. UpdateCharacterUI
 * must assign a character before Update does any work. The companion subclass adds a delayed hover
 * pop-up that follows the mouse, shifts the panel during that companion's battle turn and shows
 * its barks, all driven by Messenger events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    // Some NPCs display some more information
    // ie during battle the ad-hoc party members display their status during their turn
    [Obsolete("An old setup we no longer need, that doesn't line up with the current display of NPCs.")]
    public class CharacterDisplayUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public CharacterDisplayUI() { }

        public CharacterDisplayUI(CharacterDisplayMode mode)
        {
            this.characterDisplayMode = mode;
        }
        
        /// <summary>
        /// The character shown by this panel, assigned through UpdateCharacterUI and read by the
        /// click, drop-down action and per-frame refresh paths.
        /// </summary>
        public Character character;

        public GameObject portraitGo;

        public GameObject characterStatus;
        public GameObject characterHistory;

        public TextMeshProUGUI TraitsText;
        public TextMeshProUGUI HistoryText;
        public TextMeshProUGUI ResponseText;

        /// <summary>
        /// Selects which drop-down ToggleDropDown shows and whether a left click broadcasts a party
        /// selection.
        /// </summary>
        public CharacterDisplayMode characterDisplayMode = CharacterDisplayMode.STANDARD;
        private float previousHP = -1f;

        public GameObject accompanyDropDownGo;
        public GameObject RelationshipDropDownGo;
        public GameObject CombatDropDownGo;
        public GameObject SocialBarGo;

        public Slider HpBarSlider;
        public TMP_Text HpBarText;
        public Image SocialBarFill;
        public Image MoodIcon;
        public TextMeshProUGUI SocialStatusText;

        /// <summary>
        /// When false, UpdateSocialBar leaves MoodIcon untouched, so MoodIcon may stay unassigned.
        /// </summary>
        public bool displayMoodIcon;

        protected virtual void OnEnable()
        {
            // Subscribed on enable and removed on disable as a pair, so only active panels react
            // when another panel opens its drop-down.
            Messenger<bool, object>.AddListener(Events.ToggleOtherDropDowns, ToggleDropDown);
        }

        protected virtual void OnDisable()
        {
            Messenger<bool, object>.RemoveListener(Events.ToggleOtherDropDowns, ToggleDropDown);
        }
        
        protected virtual void Update()
        {
            // Without a character or a SocialBarGo, the frame is skipped entirely, including the
            // tooltip refresh.
            if (character == null || SocialBarGo == null) return;
            UpdateSocialBar();

            if (character.HP != previousHP)
            {
                previousHP = character.HP;
            }

            UpdateTooltip();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Left click goes through the mode checks in OnClick, while right click opens the
            // character editor in every mode; other buttons do nothing.
            if (eventData.button == PointerEventData.InputButton.Left) OnClick();
            if (eventData.button == PointerEventData.InputButton.Right) HUDController.Instance.OpenWindowCharacterEditor(character);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            // Passing no sender means the self check in the private overload always lets this hide
            // call through.
            ToggleDropDown(false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            
        }

        public void OnClick()
        {
            if (characterDisplayMode == CharacterDisplayMode.ACCOMPANY)
            {
                // Only ACCOMPANY panels broadcast, and only inside a battle or while the player is
                // in a dungeon.
                if (Game.Instance.sceneSetup == SceneSetup.InsideBattle || Game.Instance.player.IsInDungeon()) Messenger<Character>.Broadcast(Events.SelectedPartyMember, character);
            }
        }

        public void ToggleDropDown()
        {
            // When opening, this panel broadcasts false with itself as sender so every other
            // subscribed panel hides its drop-down, then it shows its own; its own listener
            // ignores the broadcast because of the sender check.
            showingDropDown = !showingDropDown;
            if (showingDropDown)
            {
                Messenger<bool, object>.Broadcast(Events.ToggleOtherDropDowns, false, this);
            }
            ToggleDropDown(showingDropDown);
        }

        private void ToggleDropDown(bool doShow, object dropDownObject = null)
        {
            // Senders must be a CharacterDisplayUI or null, since any other object fails the cast.
            if (dropDownObject == null || (CharacterDisplayUI)dropDownObject != this)
            {
                // STANDARD shows the accompany drop-down, RELATIONSHIP the relationship one, and
                // ACCOMPANY the combat one in battle, else the accompany one; other modes show
                // nothing, and unassigned objects are skipped.
                if (characterDisplayMode == CharacterDisplayMode.STANDARD)
                {
                    if (accompanyDropDownGo != null) accompanyDropDownGo.SetActive(doShow);
                }
                else if (characterDisplayMode == CharacterDisplayMode.RELATIONSHIP)
                {
                    if (RelationshipDropDownGo != null) RelationshipDropDownGo.SetActive(doShow);
                }
                else if (characterDisplayMode == CharacterDisplayMode.ACCOMPANY)
                {
                    // In battle with no CombatDropDownGo assigned, the condition fails and the
                    // accompany drop-down is used instead.
                    if (Game.Instance.sceneSetup == SceneSetup.InsideBattle && CombatDropDownGo != null) CombatDropDownGo.SetActive(doShow);
                    else if (accompanyDropDownGo != null) accompanyDropDownGo.SetActive(doShow);
                }
            }
        }

        public void UpdateCharacterUI()
        {
            // Re-renders the current character; when none is set, the overload returns without
            // changes.
            UpdateCharacterUI(character);
        }

        public void UpdateCharacterUI(Character character)
        {
            // character not available to update
            if (character == null) return;

            // Stored before rendering so Update, the tooltip and the click handlers all use the
            // new character.
            this.character = character;

            DisplayCurrentNPC(character);
            // portraitGo must be assigned, while the UICharacterDisplay component on it is
            // optional.
            UICharacterDisplay uiCharacterDisplay = portraitGo.GetComponent<UICharacterDisplay>();
            if (uiCharacterDisplay != null) uiCharacterDisplay.SetCharacter(character);


            // Unity's object truth test is false for an unassigned or destroyed object, so panels
            // without a social bar skip it.
            if (SocialBarGo) UpdateSocialBar();

            UpdateTooltip();
        }

        protected virtual void UpdateTooltip()
        {
            // The HoverToolTip lookup is cached after the first hit and retried on every call
            // until one is found.
            if (!tooltip)
            {
                tooltip = GetComponent<HoverToolTip>();
            }
            if (!tooltip) return;


            // The tooltip text is rebuilt from character.ToString() on each call, so it follows
            // live changes every frame.
            tooltip.helpText = character.ToString();
        }

        private void DisplayCurrentNPC(Character character)
        {
            // Both texts are cleared first so nothing from a previous character remains, for
            // example the history after switching to the Player.
            TraitsText.SetText(string.Empty);
            HistoryText.SetText(string.Empty);
            
            StringBuilder infoSb = new StringBuilder();

            // For the Player, only known interests are listed, in dictionary order, and the method
            // returns early, so the status and history sections are NPC-only.
            if (character is Player)
            {
                infoSb.Append("Interests:");
                foreach (string interestKey in character.Interests.interests.Keys)
                {
                    // Each line opens a style picked from the score by Tag.GoodBadOpen and closes
                    // it with </style>, so the score text alone is coloured.
                    if (character.Interests.interests[interestKey].known)
                        infoSb.AppendFormat("\n{0} - {1}{2}</style>", interestKey, Tag.GoodBadOpen(character.Interests.interests[interestKey].score), Interests.ScoreToDisplay(character.Interests.interests[interestKey].score));
                }
                TraitsText.SetText(infoSb.ToString());
                return;
            }

            // Status
            {
                // Activates the status panel only on the NPC path.
                ShowNPCStatus();

                // Tag.Highlight wraps the {1} placeholder before formatting, so the markup ends up
                // around the available-time value.
                infoSb.AppendFormat("Age: {0}\nAvailable Time: " + Tag.Highlight("{1}") + "\nWellbeing: {2}",
                    character.GetAge(),
                    character.Get<int>(Facts.timeForPlayer),
                    character.Wellbeing + " - " + Character.WellbeingAsString(character.GetWellbeingStatus()));
                infoSb.Append("\nTown: " + character.Hometown.name);
                infoSb.Append("\nJob: " + character.JobDescription);
                // The relationship line appears only when the NPC has an entry keyed by
                // relativeCharacter.
                if (!(character is Player) && character.relationships.ContainsKey(Game.Instance.relativeCharacter))
                {
                    infoSb.AppendFormat("\n<size=100%><sprite name=\"relationship\"> {0}</size>", character.relationships[Game.Instance.relativeCharacter].ScoreState());
                }
                string notePhrase = null;
                if (character.IsBuffActive(BuffType.Hungry)) notePhrase = "\n" + Tag.Bad("Hungry");
                // Starving is checked after Hungry, so when both buffs are active the note reads
                // Starving.
                if (character.IsBuffActive(BuffType.Starving)) notePhrase = "\n" + Tag.Bad("Starving");
                if (notePhrase != null)
                {
                    // The last-meal age is the brain's time since the last Eat memory, shown in
                    // the largest fitting time unit.
                    infoSb.AppendFormat("{0} - Last Meal: {1}", notePhrase, TimeUIText.GetAgeInLargestTimeUnit(
                            character.brain.TimeSinceLastEvent(MemoryType.Eat, character)));
                }

                // Interests
                foreach (string interestKey in character.Interests.interests.Keys.OrderBy(x => x))
                {
                    if (character.Interests.interests[interestKey].known)
                        infoSb.AppendFormat("\n{0} - {1}{2}</style>", interestKey, Tag.GoodBadOpen(character.Interests.interests[interestKey].score), Interests.ScoreToDisplay(character.Interests.interests[interestKey].score));
                }

                TraitsText.SetText(infoSb.ToString());
            }

            // History
            {
                // The builder is reused; the status text was already copied into TraitsText before
                // Clear.
                infoSb.Clear();
                infoSb.Append("History:");

                // Memories are listed only if the NPC knows relativeCharacter; otherwise the text
                // is just the header.
                if (character.Knows(Game.Instance.relativeCharacter))
                {
                    foreach (Memory memory in character.brain.GetMemoriesOfCharacter(Game.Instance.relativeCharacter))
                    {
                        infoSb.AppendLine(memory.ToString());
                    }
                }
                HistoryText.SetText(infoSb.ToString());
            }
        }

        private void ShowNPCStatus()
        {
            if (characterStatus) characterStatus.SetActive(true);
        }

        private void ShowNPCHistory()
        {
            if (characterHistory) characterHistory.SetActive(true);
        }

        private void UpdateSocialBar()
        {
            UpdateSocialBar(character, SocialBarFill, SocialStatusText, MoodIcon, displayMoodIcon);
        }

        /// <summary>
        /// Static so other UI can colour a bar for any character. It returns with the bar unchanged
        /// when the character is relativeCharacter itself or has no relationship entry for them.
        /// </summary>
        public static void UpdateSocialBar(Character character, Image socialBarFill, TMP_Text socialStatusText, Image moodIcon, bool displayMoodIcon = true)
        {
            // Update Social Bar
            if (character == Game.Instance.relativeCharacter || !character.relationships.ContainsKey(Game.Instance.relativeCharacter)) return;
            Color color;
            Sprite icon;
            Relationship relationship = character.relationships[Game.Instance.relativeCharacter];
            float scoreFloat = relationship.strength;

            // Fill is the magnitude of strength over 1000: -350 gives 0.35 with enemy colour (at
            // or below -200), 150 gives 0.15 with friend colour, and values past ±1000 fill the
            // bar fully.
            socialBarFill.fillAmount = Math.Abs(scoreFloat / 1000);
            socialStatusText.text = relationship.NumberAndDescription(true);

            if (scoreFloat <= -200f)
            {
                color = colorEnemy;
                icon = Resources.Load<Sprite>(enemyIcon);
            }
            else
            {
                color = colorFriend;
                icon = Resources.Load<Sprite>(friendIcon);
            }

            // Romance overrides both the friend and enemy colour and icon, whatever the score.
            if (relationship.romantic)
            {
                color = colorRomance;
                icon = Resources.Load<Sprite>(relationshipIcon);
            }

            socialBarFill.color = color;
            // The sprite is loaded from Resources on each call, which happens every frame through
            // Update.
            if (displayMoodIcon) moodIcon.sprite = icon;
        }

        public void DismissFromParty()
        {
            // Expects the parent object to carry an AccompanyUI.
            transform.parent.GetComponent<AccompanyUI>().Unaccompany(character);
        }

        public void SetCharacterSheetSelection()
        {
        }

        public void AttackCharacter()
        {
            // Toggling first closes this panel's drop-down when it is open (or opens it when
            // closed) before the attack starts.
            ToggleDropDown();
            Game.Instance.AttackCharacter(character);
        }
        public void TrackCharacter()
        {
            Game.Instance.AddTrackedCharacter(character);
            // Broadcast so displays of tracked characters refresh their selection.
            Messenger.Broadcast(Events.UpdateTrackedSelection);
        }

        public void TellCharaterToRun()
        {
            // The flee is only queued by broadcast here, and the drop-down is hidden afterwards.
            Messenger<Character>.Broadcast(Events.CompanionQueuedToFlee, character);
            ToggleDropDown(false);
        }

        /// <summary>
        /// Paths are relative to a Resources folder and have no file extension, as Resources.Load
        /// expects.
        /// </summary>
        static string friendIcon = "UI/RelationshipIcons/greensmile";
        static string enemyIcon = "UI/RelationshipIcons/redsmile";
        static string relationshipIcon = "UI/RelationshipIcons/hearth";
        static Color colorRomance;
        static Color colorFriend;
        static Color colorEnemy;
        static Color colorLoyalty;

        private HoverToolTip tooltip;

        private bool showingDropDown;
        // Initialise static variables
        static CharacterDisplayUI()
        {
            // Channels are divided by 255 into the 0–1 range Unity's Color uses, with alpha left
            // at 1.
            colorFriend = new Color(145f/255, 214f/255, 71f/255); // Green
            colorEnemy = new Color(191f/255, 50f/255, 40f/255);
            colorRomance = new Color(214f / 255, 71f / 255, 197f / 255);
            colorLoyalty = new Color(140f / 255, 71f / 255, 214f / 255);
        }
    }

    // Extension to the parent class for companions: shows a tooltip pop-up on hover,
    // offsets the display during the companion's turn and shows the companion's barks.
    public class CharacterDisplayUICompanion : CharacterDisplayUI
    {
        /// <summary>
        /// Companion fields shown under their own heading in the Inspector.
        /// </summary>
        [Header("Companion Specific Parameters")]
        public DialogueBoxUI companionBark;
        // How far the UI object is offset when it is this companion's turn
        public Vector3 selectedOffset = Vector3.down;
        public GameObject companionToolTip;
        // position we can reference - This is the original position, that we will offset when it's our turn
        public Transform regularPosition;

        //for the tooltip
        private float timeTillPopUp = 0.9f;
        /// <summary>
        /// Gap in screen pixels between the cursor and the pop-up, applied on both axes in
        /// SetTooltipPosition.
        /// </summary>
        private float offset = 50f;
        //rect transform of tooltip
        private GameObject instantiatedToolTipGO;
        /// <summary>
        /// Taken from the pop-up when it is built, and read for its size while positioning.
        /// </summary>
        private RectTransform rectTransform;
        private bool mouseOver;
        private bool doSetPosition;

        // This holds if we are currently "offset" or not
        private bool isOurTurn;



        /// <summary>
        /// Calling the base first keeps the drop-down listener registered alongside the turn and
        /// bark listeners.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Messenger<Character>.AddListener(Events.CompanionTurnStarted, OnTurnStarted);
            Messenger<Character, string>.AddListener(Events.CompanionBark, OnSay);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger<Character>.RemoveListener(Events.CompanionTurnStarted, OnTurnStarted);
            Messenger<Character, string>.RemoveListener(Events.CompanionBark, OnSay);
        }

        private void OnDestroy()
        {
            // The pop-up is parented under the grandparent, not this object, so it must be
            // destroyed explicitly here.
            if (instantiatedToolTipGO != null) Destroy(instantiatedToolTipGO);
        }

        protected override void Update()
        {
            base.Update();
            // Once the pop-up has finished its layout passes, it follows the mouse every frame.
            if (doSetPosition) SetTooltipPosition();
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            mouseOver = true;
            // Cancels any pending pop-up from an earlier hover, so each entry restarts the 0.9
            // second wait.
            StopAllCoroutines();
            StartCoroutine(ShowPopUp());
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            mouseOver = false;
            doSetPosition = false;
            // A pending ShowPopUp still runs, but after its wait it sees mouseOver false and
            // creates nothing.
            Destroy(instantiatedToolTipGO);
        }

        IEnumerator ShowPopUp()
        {
            yield return new WaitForSeconds(timeTillPopUp);
            if (mouseOver == true)
            {
                // UI Manager acting as our container while we do this
                instantiatedToolTipGO = Instantiate(companionToolTip, transform.parent.parent);
                // Cannot enable the object off-screen, to get around this, we position it in a place far away, then "move" it back
                instantiatedToolTipGO.transform.position = new Vector3(Screen.width + 1000, Screen.height + 1000);

                // Activate the models after editing the UI (deactivated companionTooltip)
                CompanionUIPopUp companionPopup = instantiatedToolTipGO.GetComponentInChildren<CompanionUIPopUp>();
                // Set up the references
                rectTransform = companionPopup.GetComponent<RectTransform>();
                // As the rect transform is not actually attached to the parent, we need to set that up correctly
                var verticalLayout = companionPopup.topLayoutGroup;

                // SetUp fills the pop-up with this companion's data before the layout passes
                // below.
                companionPopup.SetUp(character);

                // Force the parent to re-draw by dis/enabling the parent element. The child element notices it's been updated
                // and thus redraws after. This avoids the icons on the tag group appearing as "squished" until the element has been updated by the system.
                yield return null;
                verticalLayout.enabled = false;
                yield return null;
                verticalLayout.enabled = true;
                yield return null;
                verticalLayout.enabled = false;
                yield return null;
                verticalLayout.enabled = true;

                // Positioning starts only after the layout has settled, so the sizes
                // SetTooltipPosition reads are current.
                doSetPosition = true;
            }
        }

        private void SetTooltipPosition()
        {
            // Position the tooltip at the mouse point
            Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            // Anchor correction
            position.x -= offset + rectTransform.sizeDelta.x/2f;
            // With the mouse at (800, 600), an offset of 50 and a size of (300, 200), the position
            // becomes (800−200, 600−150) = (600, 450).
            position.y -= offset + rectTransform.sizeDelta.y/2f;

            // Sanity check
            if (instantiatedToolTipGO != null)
            {
                instantiatedToolTipGO.transform.position = position;
            }
            else
            {
                // If the pop-up has been destroyed, per-frame positioning stops until a new pop-up
                // is built.
                doSetPosition = false;
            }
        }

        /// <summary>Called when a companion's turn starts.</summary>
        /// <param name="npc">The companion whose turn started.</param>
        private void OnTurnStarted(Character npc)
        {
            // Selecting us
            if (npc == character)
            {
                // Moves the shared position by selectedOffset (one unit down by default) and
                // records it, so the shift can be undone later.
                regularPosition.position += selectedOffset;
                isOurTurn = true;
            }
            // We were selcted, but characterIndex changed - Get us back to our regular position
            else if (npc != character && isOurTurn)
            {
                // Undoes the earlier shift once another character's turn starts.
                regularPosition.position -= selectedOffset;
                isOurTurn = false;
            }
        }

        private void OnSay(Character npc, string message)
        {
            if (npc == character)
            {
                // Every panel receives each bark, but only the panel showing the speaking
                // character displays it.
                companionBark.Say(message);
            }
        }
    }
}
