/*
 * World selection window that lists saved worlds newest first, shows the selected world's seed and
 * settings, and can start, delete or create a world. Create instantiates the prefab and calls
 * Initialize, which loads every world header, builds one WorldSelectButton per header and selects
 * the first. The OnWorldFilesUpdated message reruns that refresh while the window is enabled. A
 * world button's click routes into SetupWorldDisplayData, which records currentSelectedHeader for
 * the start and delete actions. Both closing and starting destroy the window rather than hiding
 * it.
 */
using Archmage.GameSaveSystems;
using Defiance;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Archmage {
    public class WindowChooseWorld : MonoBehaviour {
        string FolderName => Files.Worlds;

        /// <summary>
        /// Each field is found by its custom tag through GetByTag. FormerlySerializedAs lets data
        /// saved under the name startGameButton still load into the start button field.
        /// </summary>
        [GetByTag("WorldChoices"), SerializeField]
        private GameObject worldSelectButtonContainer;
        [GetByTag("GameSettingsContainer"), SerializeField]
        private GameObject gameSettingsContainer;
        [GetByTag("WorldDisplay"), SerializeField]
        private GameObject worldDisplayObject;
        [GetByTag("StartGame"), SerializeField, FormerlySerializedAs("startGameButton")]
        private Button buttonStartGame;

        [GetByTag("DeleteWorld"), SerializeField]
        private Button buttonDeleteWorld;
        [GetByTag("World Scrollbar"), SerializeField]
        private Scrollbar worldScrollbar;

        [GetByTag("WorldTitle"), SerializeField]
        private TMP_Text tmpTextWorldTitle;

        [GetByTag("BackButton"), SerializeField]
        private Button buttonClose;

        [GetByTag("CreateNewWorld"), SerializeField]
        private Button buttonCreateNewWorld;

        List<GameSaveHeader> headers = new List<GameSaveHeader>();
        GameSaveHeader currentSelectedHeader;

        void Awake()
        {
            // These listeners are added once, with no matching removal, and Close destroys the
            // window.
            buttonClose.onClick.AddListener(Close);
            buttonStartGame.onClick.AddListener(OnBeginClicked);
            buttonDeleteWorld.onClick.AddListener(OnDeleteWorldClicked);
            buttonCreateNewWorld.onClick.AddListener(OnCreateNewWorldClicked);
        }

        void OnEnable() {
            Messenger.AddListener(Events.OnWorldFilesUpdated, RefreshChooseWorldDisplayWindow);
            // Each enable starts this coroutine, which resets the scrollbar after the frame ends.
            StartCoroutine(LateStart());
        }

        void OnDisable() {
            Messenger.RemoveListener(Events.OnWorldFilesUpdated, RefreshChooseWorldDisplayWindow);
        }

        void Initialize() {
            RefreshChooseWorldDisplayWindow();
        }

        public void RefreshChooseWorldDisplayWindow() {
            headers = LoadWorldData();
            SetupWorldButtons(headers);

            // Headers arrive sorted newest first, so index 0 is the most recent world. With no
            // headers, the display panel is hidden instead.
            if (headers.Count > 0)
                SetupWorldDisplayData(headers[0]);
            else {
                HideWorldDisplay();
            }
        }

        void SetupWorldButtons(List<GameSaveHeader> headers) {
            worldSelectButtonContainer.transform.DestroyAllChildren();

            foreach (var header in headers) {
                if (header == null) {
                    DLogger.Error(702, "GameSaveHeader was null when setting up the world buttons. Skipping over this save file.");
                    continue;
                }
                // The button is created under this window and then reparented into the container,
                // with worldPositionStays false so it follows the container's layout.
                var newButton = WorldSelectButton.Create(transform, header);
                newButton.transform.SetParent(worldSelectButtonContainer.transform, false);
                // A click feeds the button's header back into SetupWorldDisplayData.
                newButton.OnActivate += SetupWorldDisplayData;
            }
        }

        private void HideWorldDisplay() {
            tmpTextWorldTitle.text = "World";
            worldDisplayObject.SetActive(false);
        }

        void SetupWorldDisplayData(WorldSelectButton.PayloadOnClick payload) {
            SetupWorldDisplayData(payload.gameSaveHeader);
        }

        void SetupWorldDisplayData(GameSaveHeader header) {
            // Start and delete act on whatever header was shown here last.
            currentSelectedHeader = header;

            tmpTextWorldTitle.text = header.name;

            // Old setting rows are cleared before the seed row and one row per setting are added,
            // so switching worlds does not stack them.
            gameSettingsContainer.transform.DestroyAllChildren();

            WorldSettingsInfo.Create(gameSettingsContainer.transform, "Seed", header.worldSeed);

            foreach (Setting setting in header.gameSettings.settings) {
                string settingName = setting.GetName();

                string value = setting.GetSelectedChoice().GetName();
                WorldSettingsInfo.Create(gameSettingsContainer.transform, settingName, value);
            }

            worldDisplayObject.SetActive(true);
        }

        List<GameSaveHeader> LoadWorldData() {
            string[] folders = GameSaveSystem.GetAllWorldFolderNamesAtPath(FolderName, false);

            int numFolders = folders.Length;
            List<GameSaveHeader> headers = new List<GameSaveHeader>();

            for (int i = 0; i < numFolders; i++) {
                // The root is the same for every folder, and only the folder name varies.
                string pathToFolder = Application.persistentDataPath + "/" + FolderName;
                string folderName = folders[i];

                GameSaveHeader header = GameSaveSystem.LoadHeader(pathToFolder, folderName);

                // A folder whose header can't be loaded is logged and left out.
                if (header == null) {
                    DLogger.Error(704, "Failed to load folder at " + pathToFolder + " / " + folderName + ". Ignoring this folder.");
                    continue;
                }
                headers.Add(header);
            }

            // Comparing b to a sorts by save time in descending order; for example, ticks 300,
            // 100, 200 become 300, 200, 100.
            headers.Sort((GameSaveHeader a, GameSaveHeader b) => b.saveTimeInTicks.CompareTo(a.saveTimeInTicks));
            return headers;
        }

        void OnCreateNewWorldClicked() {
            Messenger.Broadcast(Events.RequestWorldGenerationWindow);
        }

        public void OnBeginClicked() {
            // Destroy is deferred until the end of the frame in Unity, so the load below still
            // runs with this window and its selected header.
            Close();
            LoadAndRunGame().DLogMultithreadedExceptions();
        }

        private void OnDeleteWorldClicked() {
            // A world must already be selected, since currentSelectedHeader is set only by
            // SetupWorldDisplayData.
            string name = currentSelectedHeader.name;
            WindowConfirmDialog.Create("Are you sure you want to delete " + name + "?", "This cannot be undone.").OnConfirm += DeleteWorldConfirmed;
        }

        private void DeleteWorldConfirmed() {
            // The path uses ApplicationMaster's persistentPath, while loading uses
            // Application.persistentDataPath, so both must point at the same root.
            string pathToWorldFolder = ApplicationMaster.Instance.persistentPath + "/" + FolderName + currentSelectedHeader.fileName;
            if (System.IO.Directory.Exists(pathToWorldFolder))
                System.IO.Directory.Delete(pathToWorldFolder, true);
            // After a delete, the panel is hidden and the list rebuilt, which selects the new
            // first world if one exists.
            HideWorldDisplay();
            RefreshChooseWorldDisplayWindow();
            Messenger.Broadcast(Events.UpdateContinueButton);
        }

        public async Task LoadAndRunGame() {
            LoadActionQueue queue = new LoadActionQueue();

            // Unlike ContinueGameButton's call, no fourth argument is passed, and
            // StartGameFromInstance receives false.
            GameSaveSystems.GameLoader.Load(queue, Application.persistentDataPath + "/" + FolderName, currentSelectedHeader.fileName);
            await ApplicationMaster.Instance.StartGameFromInstance(null, false, queue).DLogMultithreadedExceptions();
        }

        void Close() {
            Destroy(gameObject);
        }

        public static WindowChooseWorld Create(Transform parentTransform) {
            WindowChooseWorld window = ResourceLoader.GetPrefabInstance<WindowChooseWorld>(parentTransform, "UI/Windows/WindowChooseWorld");
            window.Initialize();
            return window;
        }

        IEnumerator LateStart() {
            yield return new WaitForEndOfFrame();
            // A size of 0 makes the scrollbar handle as small as possible.
            worldScrollbar.size = 0;
        }
    }
}
