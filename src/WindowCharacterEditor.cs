/*
 * Edits a character's first name, last name and portrait, and reports the edits to listeners
 * instead of writing the names itself. One of two static factories loads a prefab variant and
 * calls Initialize, which fills the fields from the character. Clicking the portrait opens a
 * WindowFileSelector on the player's portrait folder, and the chosen path comes back through
 * SetPortraitPath. Saving raises OnSaveChanges with the typed names and the current path, then
 * Close raises OnClose and hides the window without destroying it.
 */
using System;
using System.Text.RegularExpressions;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class WindowCharacterEditor : MonoBehaviour {
        /// <summary>
        /// Read in two places: OpenFileSelector uses it to choose the selector's default button,
        /// and SetPortraitPath uses it to choose what a null path resets the character to.
        /// </summary>
        [Tooltip("The type of default used for this image, whether a generated portrait or a specified image.")]
        public DefaultPortraitType defaultPortraitType = DefaultPortraitType.Portrait;
        
        /// <summary>
        /// Under the Image setting this string becomes the selector's default option, and it is
        /// written into character.portraitOverride whenever the portrait path is cleared to null.
        /// </summary>
        [Tooltip("The path to the image used if Default Portrait Type is set to Image. Can be an absolute path, or can be a relative path for a file in the Resources/Portrait/ folder.")]
        public string defaultPortraitImagePath = "character-head2";
        
        /// <summary>
        /// GetStartingFolder joins this to Application.persistentDataPath with a '/' and creates
        /// the folder if it does not exist yet.
        /// </summary>
        [Tooltip("The folder this window will search for portraits in. Relative to Application.persistentDataPath")]
        public string folderPath = "CustomPlayerPortraits";
        
        [GetByTag("CharacterPortrait")]
        [SerializeField] private CharacterPortraitImage characterPortrait;
        [GetByTag("SaveChanges")]
        [SerializeField] private Button buttonSaveChanges;
        [GetByTag("Close")]
        [SerializeField] private Button buttonClose;
        [GetByTag("IconDisplayButton")]
        [SerializeField] private Button buttonPortraitPanel;
        [Space]
        [GetByTag("InputFirstName")]
        [SerializeField] private TMP_InputField inputFirstName;
        [GetByTag("RandomizeFirstName")]
        [SerializeField] private Button buttonRandomizeFirstName;
        [Space]
        [GetByTag("InputLastName")]
        [SerializeField] private TMP_InputField inputLastName;
        [GetByTag("RandomizeLastName")]
        [SerializeField] private Button buttonRandomizeLastName;

        /// <summary>
        /// Set only by Initialize. The randomize buttons, the portrait selector's default and
        /// SetPortraitPath all read it, so none of them may run before Initialize.
        /// </summary>
        private Character character;
        /// <summary>
        /// Holds the last value given to SetPortraitPath, with null meaning the default. This is
        /// the value reported on save, and it can differ from character.portraitOverride, which
        /// SetPortraitPath changes only for null.
        /// </summary>
        private string portraitPath;
        /// <summary>
        /// Shared by both randomize buttons. It is created in Awake as a RandomSquirrelNoise, which
        /// is used through the System.Random type.
        /// </summary>
        private System.Random random;

        /// <summary>
        /// Listeners receive the edited names and portrait path in the payload. SaveChanges itself
        /// never assigns the names to the character.
        /// </summary>
        public event Action<PayloadOnSaveChanges> OnSaveChanges;
        public event Action OnClose;
        
        public enum DefaultPortraitType { 
            Image, 
            Portrait 
        }

        /// <summary>
        /// Carries the character together with the values typed in the window. A null portraitPath
        /// means the default portrait was kept or chosen.
        /// </summary>
        public struct PayloadOnSaveChanges {
            public Character character;
            public string portraitPath;
            public string firstName;
            public string lastName;
        }

        private void OnClickSaveChanges() {
            SaveChanges();
        }

        private void OnClickClose() {
            Close();
        }

        private void OnClickPortraitPanel() {
            OpenFileSelector();
        }

        /// <summary>
        /// Wires every button once for the life of the component. It also adds the Steam Deck
        /// keyboard trigger to both name fields at runtime, so the prefab does not have to carry
        /// it.
        /// </summary>
        private void Awake() {
            buttonPortraitPanel.onClick.AddListener(OnClickPortraitPanel);
            buttonRandomizeFirstName.onClick.AddListener(OnClickRandomizeFirstName);
            buttonRandomizeLastName.onClick.AddListener(OnClickRandomizeLastName);
            buttonClose.onClick.AddListener(OnClickClose);
            buttonSaveChanges.onClick.AddListener(OnClickSaveChanges);
            inputFirstName.gameObject.AddComponent<TriggerSteamDeckOnScreenKeyboard>();
            inputLastName.gameObject.AddComponent<TriggerSteamDeckOnScreenKeyboard>();
            random = new SquirrelNoise5.RandomSquirrelNoise();
        }

        /// <summary>
        /// Activates the window before filling it. SetPortraitPath runs with the character's
        /// current override, so a null override goes through the default-reset branch.
        /// </summary>
        private void Initialize(Character character) {
            gameObject.SetActive(true);
            this.character = character;
            characterPortrait.ConnectToCharacter(character);
            SetPortraitPath(character.portraitOverride);
            inputFirstName.text = character.FirstName;
            inputLastName.text = character.LastName;
        }

        /// <summary>
        /// OnClose fires before the object is deactivated. The component survives, so the same
        /// instance can be initialized again later.
        /// </summary>
        private void Close() {
            OnClose?.Invoke();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The payload is built from the live input text at click time. Listeners run before Close,
        /// so they still see the window as active.
        /// </summary>
        private void SaveChanges() {
            var payload = new PayloadOnSaveChanges {
                firstName = inputFirstName.text,
                lastName = inputLastName.text,
                portraitPath = portraitPath,
                character = character
            };
            OnSaveChanges?.Invoke(payload);
            Close();
        }

        /// <summary>
        /// Creates the folder when it is missing. WindowFileSelector enumerates this path directly,
        /// and enumerating a missing directory would throw.
        /// </summary>
        private string GetStartingFolder() {
            string startingFolder = Application.persistentDataPath + "/" + folderPath;
            if (!System.IO.Directory.Exists(startingFolder))
                System.IO.Directory.CreateDirectory(startingFolder);
            return startingFolder;
        }

        /// <summary>
        /// The regex is tested against whole file paths and is anchored at the end, so "Face.PNG"
        /// matches but "face.png.txt" does not. The default option is a path string under the Image
        /// setting and the character itself under the Portrait setting.
        /// </summary>
        private void OpenFileSelector() {
            var folderPath = GetStartingFolder();
            var fileMatcher = new Regex(@"\.(?:png|jpg|jpeg)$", RegexOptions.IgnoreCase);

            object defaultValue = null;
            switch (defaultPortraitType) {
                case DefaultPortraitType.Image:
                    defaultValue = defaultPortraitImagePath;
                    break;
                case DefaultPortraitType.Portrait:
                    defaultValue = character;
                    break;
            }
            // The selector is parented to this window's parent rather than to this window. Its
            // single selection is routed back into SetPortraitPath.
            WindowFileSelector.Create(transform.parent, folderPath, fileMatcher, defaultValue).OnSelectOption += OnWindowFileSelectorSelectOption;
        }

        private void OnWindowFileSelectorSelectOption(WindowFileSelector.PayloadOnSelectFile payload) {
            SetPortraitPath(payload.filePath);
        }

        private void OnClickRandomizeFirstName() {
            // The name comes from the character's race and uses the character's gender fact. It
            // replaces only the input text, so nothing changes until save.
            inputFirstName.text = character.Race.GetCharacterFirstName(random, character.FactGender);
        }

        private void OnClickRandomizeLastName() {
            // The surname comes from the shared world-generation name source and uses this
            // window's own random generator.
            inputLastName.text = WorldGenerator.names.GenerateLastName(random);
        }

        /// <summary>
        /// For null under the Image setting, character.portraitOverride becomes
        /// defaultPortraitImagePath while portraitPath stays null. Under the Portrait setting the
        /// override is cleared and the portrait is rebuilt. A non-null path is only previewed and
        /// leaves the character untouched.
        /// </summary>
        private void SetPortraitPath(string portraitPathNew){
            if (portraitPathNew == null) {
                switch (defaultPortraitType) {
                    case DefaultPortraitType.Image:
                        character.portraitOverride = defaultPortraitImagePath;
                        break;
                    case DefaultPortraitType.Portrait:
                        character.portraitOverride = null;
                        break;
                }
                characterPortrait.UpdatePortrait();
            } else {
                characterPortrait.ShowPortraitOverride(portraitPathNew);   
            }
            portraitPath = portraitPathNew;
        }

        /// <summary>
        /// Loads the NPC prefab variant. The factories differ only in which prefab they load, and
        /// both return the instance already initialized and active.
        /// </summary>
        public static WindowCharacterEditor CreateForCharacter(Transform parentTransform, Character character) {
            var instance = ResourceLoader.GetPrefabInstance<WindowCharacterEditor>(
                parentTransform,
                "UI/Windows/CustomPlayerPortraitItems/WindowCharacterEditorNPCVariant"
            );
            instance.Initialize(character);
            return instance;
        }

        /// <summary>
        /// Same steps as CreateForCharacter, but loads the player prefab variant.
        /// </summary>
        public static WindowCharacterEditor CreateForPlayer(Transform parentTransform, Character character) {
            var instance = ResourceLoader.GetPrefabInstance<WindowCharacterEditor>(
                parentTransform,
                "UI/Windows/CustomPlayerPortraitItems/WindowCharacterEditorPlayer"
            );
            instance.Initialize(character);
            return instance;
        }
    }
}
