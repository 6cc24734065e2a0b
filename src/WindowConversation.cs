/*
 * Runs the NPC conversation window as a single static instance, created lazily by SetCharacters
 * and cleared by Hide. SetText turns keyword markup in dialogue into clickable, hoverable links
 * and keeps each keyword's payload for the link callbacks. AppendConversationButton adds numbered
 * player options, and the first nine also get number-key shortcuts, which Update checks each
 * frame. ShowTradeWindow and HideTradeWindow swap the option panel and the trade panel. The window
 * also listens for the HideNPCDialog message while it is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Archmage.UI;
using Defiance;
using Lanbera.TextAnimator;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WindowConversation : MonoBehaviour
    {
        // Populated externally.
        public GameObject playerOptionsDivider;
        /// <summary>
        /// Hidden together with the divider while trading, and shown again by HideTradeWindow.
        /// </summary>
        public GameObject playerOptionsPanel;
        /// <summary>
        /// Its active state is what IsTradeWindowShowing reports.
        /// </summary>
        public GameObject tradePanel;
        public GameObject playerOptionsList;
        /// <summary>
        /// Prefab that ConversationOption.Instantiate clones for each player option.
        /// </summary>
        public PlayerConversationOptionUI playerVerbButtonPrefab;
        // Should have an easily animatable TMP text object.
        public TextAnimator primaryTextAnimator;
        public RelationshipBar relationshipBar;
        public MoodGem moodGem;
        /// <summary>
        /// The relationship bar, mood gem and job bar are all refreshed together by
        /// UpdateRelationshipUI.
        /// </summary>
        public JobBar jobBar;
        
        // Populated by tag.
        [GetByTag("VisitorPanel")]
        [SerializeField] public GameObject visitorPanel;
        [GetByTag("PrimaryCharacter")]
        [SerializeField] private UICharacterDisplay primaryCharacter;
        [GetByTag("GuestPortraitContainer")]
        [SerializeField] public Transform guestPortraitContainer;
        [GetByTag("WindowTrade")]
        [SerializeField] public WindowTrade windowTrade;
        [GetByTag("ConversationScrollbar")]
        [SerializeField] public Scrollbar scrollbar;
        
        /// <summary>
        /// When false, Update skips the number-key shortcuts. Clicking the buttons is not affected
        /// by this flag.
        /// </summary>
        public bool allowInteractingWithPlayerOptions = true;
        /// <summary>
        /// Incremented before each new button, so the first option is numbered 1.
        /// ClearPlayerOptions and SetCharactersInternal reset it to 0.
        /// </summary>
        public int currentOptionCount;

        /// <summary>
        /// Assigned only by SetCharacters and cleared by Hide. UpdateRelationshipUI reads it
        /// without a null check, so it needs a window to exist.
        /// </summary>
        public static WindowConversation instance;
        
        /// <summary>
        /// Maps the number keys Alpha1 to Alpha9 to the click handler of the option with that
        /// number.
        /// </summary>
        private Dictionary<KeyCode, Action> playerOptionsToAction = new();
        /// <summary>
        /// Rebuilt by each SetText call. It holds only the keywords that got a link, so the link
        /// callbacks can look up the payload by link text.
        /// </summary>
        private Dictionary<string, object> keywordsToPayload = new();

        public event Action<Character> OnVisitorClicked;

        private void Awake() {
            // Clicking a guest portrait makes that character the game's current NPC.
            OnVisitorClicked += Game.Instance.SetCurrentNPC;
        }

        /// <summary>
        /// Shortcuts are skipped while the user is typing or the console is open, when dialog
        /// shortcuts are turned off in settings, or while option interaction is disabled.
        /// </summary>
        private void Update() {
            if (!ApplicationMaster.Instance.IsUserTypingOrIsConsoleActive
                && ApplicationMaster.Instance.Settings.useDialogShortcuts
                && allowInteractingWithPlayerOptions) {
                CheckKeyboardShortcuts();
            }
        }

        /// <summary>
        /// The subscription is paired with OnDisable, so the Hide message only reaches an enabled
        /// window.
        /// </summary>
        private void OnEnable() {
            Messenger.AddListener(Events.HideNPCDialog, Hide);
        }

        private void OnDisable() {
            Messenger.RemoveListener(Events.HideNPCDialog, Hide);
        }

        private void OnConversationOptionAdded(int index, Action action) {
            // Adds the index to the character code of '0'. For example, index 1 gives 49, which is
            // KeyCode.Alpha1, and index 10 gives 58, which is outside Alpha1 to Alpha9, so that
            // option gets no shortcut.
            var key = (KeyCode)((int) '0' + index);
            if (key < KeyCode.Alpha1 || key > KeyCode.Alpha9)
                return;
            playerOptionsToAction.Add(key, action);
        }
        
        private void CheckKeyboardShortcuts() {
            // Loops over a copy, because an option's action may change the option set, and
            // changing a dictionary during enumeration would throw.
            foreach (KeyValuePair<KeyCode, Action> pair in playerOptionsToAction.ToList()) {
                if (Input.GetKeyUp(pair.Key)) {
                    pair.Value();
                }
            }
        }

        /// <summary>
        /// Matches the name written in a keyword tag to the object handed back when that keyword's
        /// link is clicked or hovered.
        /// </summary>
        public class KeywordPair {
            public string keyword;
            public object payload;
            
            public KeywordPair(string keyword, object payload) {
                this.keyword = keyword;
                this.payload = payload;
            }
        }

        /// <summary>
        /// Expects keyword markup in the form &lt;keyword=name&gt;shown text&lt;/...&gt;. The shown
        /// text of a keyword found in interactiveKeywords becomes a gold, bold link named after the
        /// keyword. Other tags are copied unchanged, and keywords that are unknown or already used
        /// are reduced to their plain shown text. Handlers are detached first so that no link from
        /// earlier text fires during the rebuild.
        /// </summary>
        public void SetText(string text, List<KeywordPair> interactiveKeywords = null, Action<string, object> keywordClickAction = null, Action<string, object> keywordHoverStartAction = null, Action keywordHoverEndAction = null) {
            primaryTextAnimator.ClearText();
            primaryTextAnimator.SetLinkTextClickHandler(null);
            primaryTextAnimator.SetLinkTextHoverStartHandler(null);
            primaryTextAnimator.SetLinkTextHoverEndHandler(null);
            
            keywordsToPayload.Clear();

            // For scanning for keyword markup tags.
            int tagStart = -1;
            // tagMiddle1 is the '>' that closes the opening tag, tagMiddle2 is the next '<', and
            // tagEnd is the '>' after that. Each index is -1 until the scan reaches it.
            int tagMiddle1 = -1;
            int tagMiddle2 = -1;
            int tagEnd = -1;

            // The constructed text with removed keyword tags.
            StringBuilder strippedText = new StringBuilder();
            
            bool IsSet(int g) {
                return g > -1;
            }

            void ResetTagIndices() {
                tagEnd = tagMiddle2 = tagMiddle1 = tagStart = -1;
            }

            // Clicks on links whose text is not a stored keyword, or clicks when no click action
            // was given, are ignored.
            void HandleKeywordLinkClicked(string linkText) {
                if (keywordClickAction == null || !keywordsToPayload.ContainsKey(linkText)) {
                    return;
                }
                object payload = keywordsToPayload[linkText];
                keywordClickAction.Invoke(linkText, payload);
            }

            void HandleKeywordLinkHoverStarted(string linkText) {
                if (keywordHoverStartAction == null || !keywordsToPayload.ContainsKey(linkText)) {
                    return;
                }
                object payload = keywordsToPayload[linkText];
                keywordHoverStartAction.Invoke(linkText, payload);
            }
            
            // Parse for keywords. This is a rather hackish string search but there's not really a way to do this easily
            // because we use rich text.
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                // A '<' starts a tag only when no tag is in progress, and it becomes tagMiddle2
                // once the opening tag has closed. A '<' inside the opening tag is skipped.
                if (c == '<') {
                    if (IsSet(tagStart)) {
                        if (!IsSet(tagMiddle1)) {
                            continue;
                        } 
                        if (!IsSet(tagMiddle2)) {
                            tagMiddle2 = i;
                        }
                    } else if (!IsSet(tagMiddle1) && !IsSet(tagMiddle2) && !IsSet(tagEnd)) {
                        tagStart = i;
                    }
                } else if (c == '>') {
                    if (!IsSet(tagMiddle1)) {
                        if (!IsSet(tagStart) || IsSet(tagMiddle2) || IsSet(tagEnd)) {
                            continue;
                        } 
                        tagMiddle1 = i;
                    } else if (!IsSet(tagEnd)) {
                        if (!IsSet(tagStart) || !IsSet(tagMiddle1) || !IsSet(tagMiddle2)) {
                            continue;
                        }
                        tagEnd = i;

                    }
                } else {
                    // Only characters outside a tag are copied straight away. Tag content is
                    // emitted as a whole once tagEnd is found.
                    if (!IsSet(tagStart)) {
                        strippedText.Append(c);
                    }
                }

                if (IsSet(tagEnd)) {
                    string fullTag = text.Slice(tagStart, tagEnd);

                    bool tagIsValidKeywordTag = false;
                    string keyword = null;
                    // Looks for '=' only inside the opening tag. The text before it must equal
                    // "keyword", and the text after it is the keyword name. For example,
                    // <color=#fff>x</color> has an '=' but is still treated as an ordinary tag.
                    for (int j = tagStart + 1; j < tagMiddle1; j++) {
                        if (text[j] == '=') {
                            tagIsValidKeywordTag = text.Slice(tagStart + 1, j - 1) == "keyword";
                            keyword = text.Slice(j + 1, tagMiddle1 - 1);
                            break;
                        }
                    }
                    
                    if (!tagIsValidKeywordTag) {
                        // Not a keyword tag at all, keep it as is and keep going.
                        strippedText.Append(fullTag);
                        ResetTagIndices();
                        continue;
                    }
                    
                    // This is definitely a keyword tag, just malformed in some way.
                    DLogger.Assert(keyword.IsContent(), () => "Improper keyword tag: " + text.Slice(tagStart, tagEnd), ProcessTag.Generator);
                    // The shown text runs from after the opening tag's '>' up to the next '<', so
                    // any markup inside a keyword's shown text ends it at that point.
                    string belowTagText = text.Slice(tagMiddle1 + 1, tagMiddle2 - 1);
                    
                    KeywordPair pair = interactiveKeywords?.Find(p => p.keyword == keyword);
                    // Only the first occurrence of each keyword becomes a link. Later occurrences,
                    // or names missing from interactiveKeywords, keep only their shown text.
                    if (pair == null || keywordsToPayload.ContainsKey(keyword)) {
                        // Not a valid keyword or just a duplicate one. Strip and continue.
                        strippedText.Append(belowTagText);
                        ResetTagIndices();
                        continue;
                    }
                    
                    // Actually a valid keyword. Add it to the dictionary so we can fetch the payload from within its
                    // OnLinkTextClickHandler or the associated hover events.
                    keywordsToPayload.Add(pair.keyword, pair.payload);
                    // For example, keyword "tower" with shown text "the tower" becomes
                    // <link="tower"><color=#AC7F38><b>the tower</b></color></link>.
                    strippedText.Append($"<link=\"{keyword}\">");
                    strippedText.Append("<color=#AC7F38><b>");
                    strippedText.Append(belowTagText);
                    strippedText.Append("</b></color></link>");
                    
                    ResetTagIndices();

                }
            }
            
            // The handlers are attached after keywordsToPayload is complete, and they close over
            // this call's callbacks.
            primaryTextAnimator.SetLinkTextClickHandler(HandleKeywordLinkClicked);
            primaryTextAnimator.SetLinkTextHoverStartHandler(HandleKeywordLinkHoverStarted);
            primaryTextAnimator.SetLinkTextHoverEndHandler(keywordHoverEndAction);
            primaryTextAnimator.SetText(strippedText.ToString(), null, null, false);
            scrollbar.value = 1;
        }

        public void ClearPlayerOptions() {
            // Destroys the option buttons and drops every shortcut, so the numbering restarts at
            // 1.
            playerOptionsList.transform.DestroyAllChildren();
            currentOptionCount = 0;
            playerOptionsToAction.Clear();
        }
        
        private void OnCharacterPortraitClicked(Character character) {
            OnVisitorClicked?.Invoke(character); 
        }
        
        public void AppendConversationButton(string text, Action action, string tooltip = null, PlayerConversationOptionUI.OptionType optionType = PlayerConversationOptionUI.OptionType.Default) {
            // Pre-increment makes the numbers start at 1, which lines up with the number-key
            // shortcuts.
            int index = ++currentOptionCount;
            var option = new ConversationOption {text = text, tooltip = tooltip, action = action, optionType = optionType};
            PlayerConversationOptionUI uiOption = option.Instantiate(playerVerbButtonPrefab, playerOptionsList.transform, index);
            // The shortcut is bound to the UI option's OnClick, so pressing the key behaves like
            // clicking the button rather than calling the action directly.
            OnConversationOptionAdded(index, uiOption.OnClick);
        }

        public void AppendConversationButton(ConversationOption option) {
            AppendConversationButton(option.text, option.action, option.tooltip, option.optionType);
        }

        /// <summary>
        /// A character willing to trade opens a building's sellable menu (only when standing in a
        /// building, and waiting for it to finish), gets a services reply and has the options
        /// swapped for the trade panel. An unwilling character gets its rejection text, which is
        /// passed on with the override flag set.
        /// </summary>
        public void ShowTradeWindow() {
            var character = SystemConversation.Instance.GetCharacterPrimary();
            string response; 
            bool@override = false;
            if (character.IsWillingToTrade()) {
                switch (character.currentLocation) {
                    case Building building:
                        building.ShowGenericSellableMenu().Wait();
                        break;
                }

                response = Brain.GetResponse(Brain.EducationLevel.Low, character.brain.mood, Brain.Stimulus.InquireServices);
                Game.Instance.player.currentLocation.ShowStartMenu();
                playerOptionsDivider.SetActive(false);
                playerOptionsPanel.SetActive(false);
                tradePanel.SetActive(true);
            }
            else {
                response = character.GetTradeRejectionText();
                @override = true;
            }
            SystemConversation.SetPrimaryConversationText(response, @override);
        }

        public void HideTradeWindow() {
            playerOptionsDivider.SetActive(true);
            playerOptionsPanel.SetActive(true);
            tradePanel.SetActive(false);
        }

        /// <summary>
        /// Returns false when no conversation window exists.
        /// </summary>
        public static bool IsTradeWindowShowing() {
            if (instance == null) {
                return false;
            }
            return instance.tradePanel.activeInHierarchy;
        }

        /// <summary>
        /// Restores the option panels first, then clears the static reference and destroys the
        /// object. A later SetCharacters call will create a new window.
        /// </summary>
        public void Hide() {
            HideTradeWindow();
            instance = null;
            Destroy(gameObject);
        }
        
        /// <summary>
        /// Does nothing for an empty list. The first character becomes the primary speaker, and the
        /// rest become clickable guest portraits. Each character's last known location is set to
        /// where it is now.
        /// </summary>
        private void SetCharactersInternal(List<Character> characters) {
            if (characters.Count == 0)
                return;
            primaryCharacter.SetCharacter(characters.First());
            characters.First().FactLastKnownLocation = characters.First().currentLocation;
            
            guestPortraitContainer.transform.DestroyAllChildren();
            // The visitor panel appears only when there are guests, meaning two or more
            // characters.
            visitorPanel.SetActive(characters.Count > 1);
            
            for (int i = 1; i < characters.Count; i++) {
                var item = UICharacterDisplay.CreateVisitorItem(guestPortraitContainer, characters[i]);
                item.portraitImage.OnLeftClick += OnCharacterPortraitClicked;
                characters[i].FactLastKnownLocation = characters[i].currentLocation;
            }

            // Only the counter is reset here, not the buttons or the shortcut map.
            currentOptionCount = 0;
        }

        /// <summary>
        /// Creates the window inside the window container the first time, and reuses it afterwards.
        /// </summary>
        public static void SetCharacters(List<Character> characters) {
            if (instance == null) {
                instance = Create(WindowContainer.Get());
            }
            instance.SetCharactersInternal(characters);
        }

        public static void UpdateRelationshipUI(Relationship relationship, Character character, bool playBarEffects = false, bool playGemEffects = false) {
            instance.relationshipBar.UpdateBar(character, relationship, playBarEffects);
            instance.moodGem.UpdateGem(character, playGemEffects);
            instance.jobBar.UpdateBar(character.Job);
        }
        
        public static WindowConversation Create(Transform transform) {
            return Archmage.GameSaveSystems.ResourceLoader.GetPrefabInstance<WindowConversation>(transform, "UI/Windows/WindowConversation");
        }
    }
}
