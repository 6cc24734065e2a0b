/*
 * Drives the encounter window from a list of encounter runners, where the first entry is the one
 * on screen and the rest wait their turn. RunEncounter starts an encounter when nothing is
 * running, and QueueEncounter appends one behind it. EndEncounter removes the head, raises
 * onFinishEncounterQueue once the list is empty, and starts the next runner. StartEncounter calls
 * Begin on the runner, drops any that refuse, then shows the window, fills the title and
 * description, rebuilds the options menu and picks the window sprite. Awake must run first: it
 * finds every child widget by custom tag and hides the window and text inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Defiance;

namespace Archmage
{
    public class EncounterManagerUI : MonoBehaviour
    {
        private GameObject NPCPanel;

        /// <summary>
        /// Index 0 is the running encounter and later entries wait in the order they were added.
        /// Both RunEncounter and QueueEncounter append, and EndEncounter removes from the front.
        /// </summary>
        public List<EncounterRunner> encounterRunners = new List<EncounterRunner>();
        /// <summary>
        /// Gives null on an empty list, so CurrentEncounter below also yields null through its ?.
        /// instead of throwing.
        /// </summary>
        public EncounterRunner CurrentEncounterRunner => encounterRunners.Count>0? encounterRunners.First(): null;
        /// <summary>
        /// Raised by EndEncounter right after the last runner is removed, before the next-runner
        /// check and the side menu update.
        /// </summary>
        public event Action onFinishEncounterQueue;

        [HideInInspector]
        public MenuManagerEncounter encounterMenu;
        private CharacterDisplayUI characterDisplayUI;
        private GameObject window;
        private TextMeshProUGUI titleText;
        private TextMeshProUGUI encounterDescriptionFirstLetter;
        private TextMeshProUGUI encounterDescription;
        private Image backgroundImage;
        private Image sideImage;
        private Image windowGraphic;

        [GetByTag("DescriptionScrollbar")] [SerializeField] public Scrollbar scrollbar = null;
        [GetByTag("DescriptionScrollArea")] [SerializeField] public ScrollRect scrollArea = null;

        public Encounter CurrentEncounter => CurrentEncounterRunner?.encounter;

        private GameObject textInputContainer;

        public const string SpriteCacheCategory = "encounter";
        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable means item use redraws the menu only
        /// while this object is enabled.
        /// </summary>
        public virtual void OnEnable() {
            Messenger.AddListener(Events.ItemWasUsedInAnEncounter, RefreshUI);
        }

        public virtual void OnDisable()
        {
            Messenger.RemoveListener(Events.ItemWasUsedInAnEncounter, RefreshUI);
        }

        void Awake() {

#region FIND ELEMENTS
            // This field is assigned again below from the child tagged Options, and that later
            // value is the one kept.
            encounterMenu = gameObject.GetComponentInChildren<MenuManagerEncounter>(true);

            textInputContainer = gameObject.GetChildByCustomTag("TextInputs", true);
            // Every tagged text input, including inactive ones, gets the on-screen keyboard
            // trigger component once at startup.
            foreach (TMP_InputField inputField in gameObject.GetChildrenByCustomTag<TMP_InputField>("TextInput", true)) {
                inputField.gameObject.AddComponent<TriggerSteamDeckOnScreenKeyboard>();
            }

            window = gameObject.GetChildByCustomTag("WindowGraphic", true);

            backgroundImage = gameObject.GetChildByCustomTag<Image>("BackgroundImage", true);
            windowGraphic = gameObject.GetChildByCustomTag<Image>("WindowGraphic", true);
            sideImage = gameObject.GetChildByCustomTag<Image>("SideImage", true);

            titleText = gameObject.GetChildByCustomTag<TextMeshProUGUI>("Title", true);
            encounterDescriptionFirstLetter = gameObject.GetChildByCustomTag<TextMeshProUGUI>("DescriptionFirstLetter", true);
            encounterDescription = gameObject.GetChildByCustomTag<TextMeshProUGUI>("Description", true);
            encounterMenu = gameObject.GetChildByCustomTag<MenuManagerEncounter>("Options", true);

            // In a Unity ScrollRect, 1 is the top of the vertical range.
            scrollArea.verticalNormalizedPosition = 1;

#endregion
            // The window starts hidden and only appears when StartEncounter gets a runner whose
            // Begin succeeds.
            Hide();
            HideInputFields();
        }

        #region New encounter Stuff
        /// <summary>
        /// Starts the given encounter and sets it as the current encounter.
        /// </summary>
        /// <param name="e"></param>
        public void RunEncounter(Encounter e) {
            // Only valid with an empty list. Otherwise it logs and returns without adding, so a
            // second encounter is never stacked by this path.
            if (encounterRunners.Count > 0) {
                DLogger.Error(82, "Tried to start a new encounter before completing the old one(s). Use QueueEncounter if you want multiple encounters lined up.", ProcessTags.UI);
                return;
            }
            
            var eRunner = new EncounterRunner(e);
            encounterRunners.Add(eRunner);
            
            StartEncounter(eRunner);
        }

        /// <summary>
        /// Queues a new encounter to start after the current encounter completes.
        /// </summary>
        /// <param name="e"></param>
        public void QueueEncounter(Encounter e) {
            // Queuing onto an empty list would leave the runner never started, so it falls back to
            // RunEncounter, which adds the runner and starts it.
            if (encounterRunners.Count == 0) {
                DLogger.Error(793, "Tried to queue an encounter without any old ones existing. Use RunEncounter if you to run an initial encounter. Using RunEncounter for this Encounter instead.", ErrorSeverity.Bad, ProcessTags.UI);
                RunEncounter(e);
                return;
            }
            
            var eRunner = new EncounterRunner(e);
            encounterRunners.Add(eRunner);
        }
        
        protected void StartEncounter(EncounterRunner encounterRunner) {
            // The side image is cleared for each new encounter, so ShowImage has to be called
            // after the start to show one.
            HideImage();
            // A runner that fails to Begin is dropped and the window stays hidden, and the next
            // queued runner is started in its place.
            if (!encounterRunner.Begin()) {
                DLogger.Log($"Encounter {encounterRunner} could not Begin. Removing from Encounter list.", ProcessTags.UI);
                encounterRunners.Remove(encounterRunner);
                // The recursion walks down the list until a runner begins or the list is empty.
                // With three failing runners in a row, all three are removed and the window stays
                // hidden.
                if (encounterRunners.Count > 0) {
                    StartEncounter(encounterRunners.First());
                }
                return;
            }
            Show();
            
            // Any runner that reports a speaking character throws here, so only encounters without
            // one get past this point.
            if (encounterRunner.GetCurrentlySpeakingCharacter()!=null) {
                throw new NotImplementedException("Not supporting this yet.");
            }
            
            // UpdateEncounterText reads CurrentEncounterRunner, the list head. That matches
            // encounterRunner because every caller passes the first entry.
            UpdateEncounterText();
            DisplayMenuChoices();
            
            Sprite sprite;
            //switch between the clean and birthday flag/window graphics if this is the clean parchment encounter.
            if (encounterRunner.encounter.isParchmentClean) {
                sprite = SpriteCache.GetImage("encounter/worldeventboxbirth2", SpriteCacheCategory);
            }
            else {
                sprite = SpriteCache.GetImage("encounter/worldeventbox2", SpriteCacheCategory);
            }
            windowGraphic.sprite = sprite;
        }

        /// <summary>
        /// Ends the current encounter
        /// </summary>
        public void EndEncounter() {

            //try to remove the currently active encounter.
            if (encounterRunners.Count == 0) {
                // Dont remove the active encounter if it doesnt exist
                DLogger.Error(83, "Tried to end the current encounter when we had no encounters running.", ErrorSeverity.Bad, ProcessTags.UI);
                return;
            }
            
            // Hiding comes before the removal. If another runner follows, StartEncounter shows the
            // window again.
            Hide();
            encounterRunners.RemoveAt(0);
            if (encounterRunners.Count == 0) {
                onFinishEncounterQueue?.Invoke();
            }

            //try to start the next encounter
            if (encounterRunners.Count > 0) {
                StartEncounter(encounterRunners.First());
            }
            else {
                // The side menu refresh is queued only once the whole list has been drained.
                HUDController.QueueUpdates(UIUpdate.SideMenu);
            }
        }
        
        private void Show() {
            window.SetActive(true);
            backgroundImage.gameObject.SetActive(true);
        }
        
        private void Hide() {
            window.SetActive(false);
            backgroundImage.gameObject.SetActive(false);
        }
#endregion
        
        /// <summary>
        /// Updates the text on the encounter
        /// </summary>
        public void UpdateEncounterText()
        {
            // Returns true only for non-blank text whose first character is a letter. A
            // description starting with a quote mark or a digit gets no separate first letter.
            bool useFancyLetter(string description)
            {
                if (string.IsNullOrWhiteSpace(description))
                {
                    return false;
                }
                if (!char.IsLetter(description[0]))
                {
                    return false;
                }
                return true;
            }

            EncounterRunner encounterRunner = CurrentEncounterRunner;
            var newTitleText = encounterRunner.encounter.titleText;
            // A null encounter text becomes an empty string, so the Substring calls below never
            // see null.
            string newDescriptionText = "";
            //make sure the text is not null.
            if (encounterRunner.encounter.text != null)
            {
                newDescriptionText = encounterRunner.encounter.text;
            }
            
            titleText.SetText(newTitleText);
            
            // For example, "the gate" puts "T" in the first-letter label and "he gate" in the
            // body. A text like "\"Halt!\"" clears the first-letter label and goes whole into the
            // body.
            string firstLetter = "";
            if (newDescriptionText != "")
            {
                firstLetter = newDescriptionText.Substring(0, 1);
            }
            if (useFancyLetter(newDescriptionText))
            {
                string restOfDescription = "";
                if (newDescriptionText != "")
                {
                    restOfDescription = newDescriptionText.Substring(1);
                }
            
                encounterDescriptionFirstLetter.SetText(firstLetter.ToUpper());
                encounterDescription.SetText(restOfDescription);
            }
            else
            {
                encounterDescriptionFirstLetter.SetText("");
                encounterDescription.SetText(newDescriptionText);
            }
            
            // The view scrolls back to the top so a new description is read from its start.
            scrollArea.verticalNormalizedPosition = 1;
        }

        public void HideImage() {
            sideImage.gameObject.SetActive(false);
        }

        public void ShowImage(string imageName)
        {
            // The name is appended to "encounter/". For example, "wolf" loads "encounter/wolf"
            // from the sprite cache under the encounter category.
            Sprite sprite = SpriteCache.GetImage("encounter/"+imageName, SpriteCacheCategory);
            sideImage.sprite = sprite;
            sideImage.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Refreshes the menu choices of the current encounter.
        /// </summary>
        private void RefreshUI()
        {
            // Runs on the ItemWasUsedInAnEncounter message and rebuilds only the options; the
            // title and description are left as they are.
            DisplayMenuChoices();
        }

        private void DisplayMenuChoices()
        {
            // The menu is cleared first so options from the earlier state are gone before it fills
            // again.
            encounterMenu.ClearMenu();
            encounterMenu.OnMenuRefresh();
        }
        
        /// <summary>
        /// Logs the first stage title and id of the current encounter when it is an
        /// EncounterCustom. Any other type, or no encounter at all, logs the not-found message
        /// instead.
        /// </summary>
        private static void GetCurrentEncounterTitle() {
            var ce = (HUDController.Instance.encounterManagerUI?.CurrentEncounter as EncounterCustom);
            if (ce == null) {
                Debug.Log("Couldn't find the current encounter.");
                return;
            }
            Debug.Log(ce.stages[0].title + $"[{ce.id}]");
        }
        
        #region NEW UI DISPLAYS
        /// <summary>
        /// Each generator fills the input field at the same index. A field with no generator (null,
        /// or past the end of the array) gets its Randomize button hidden and keeps its text.
        /// </summary>
        public void ShowInputFields(params Func<string>[] textGenerators) {
            textInputContainer.gameObject.SetActive(true);
            
            // get inputfield
            var inputFields = gameObject.GetChildrenByCustomTag<TMP_InputField>("TextInput", true);
            for (int i = 0; i < inputFields.Count; i++)
            {
                var inputField = inputFields[i];
                
                var randomizeButton = inputField.GetChildByCustomTag<Button>("Randomize", true);
                Func<string> textGenerator = null;
                
                if (textGenerators != null && textGenerators.Length > i && textGenerators[i] != null) {
                    textGenerator = textGenerators[i];
                }

                randomizeButton.gameObject.SetActive(textGenerator!=null);
                if (textGenerator != null) {
                    inputField.text = textGenerator();
                    // Each click runs the generator again and writes its new value into that
                    // field.
                    randomizeButton.onClick.AddListener(()=>inputField.text = textGenerator());
                }
            }
        }

        /// <summary>
        /// Returns the texts of the input fields in order.
        /// </summary>
        public string[] HideInputFields() {

            // The fields are read in the same tag-search order as ShowInputFields, so entry i of
            // the result belongs to the field that generator i filled.
            var inputFields = gameObject.GetChildrenByCustomTag<TMP_InputField>("TextInput", true);
            string[] retVal = new string[inputFields.Count];
            // get inputfield
            for (int i = 0; i < inputFields.Count; i++)
            {
                retVal[i]= inputFields[i].text;
            }
            
            textInputContainer.gameObject.SetActive(false);
            
            return retVal;
        }
        #endregion
    }
}
