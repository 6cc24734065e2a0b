/*
 * One entry in the continue-game list, showing a saved game's header and offering continue and
 * delete. Awake finds every child widget by custom tag, and SetInitialData must then be called to
 * store the header and fill the texts. The button listeners exist only while the entry is enabled.
 * Continue queues a load of the save folder and starts the game from that queue. Delete asks for
 * confirmation, removes the save directory and broadcasts messages so the continue button and save
 * list refresh.
 */
using Defiance;
using System;
using System.IO;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class ContinueGameButton : MonoBehaviour {
        TMP_Text playerName;
        TMP_Text saveCreatedDate;
        TMP_Text gameDate;
        TMP_Text gameSummary;
        TMP_Text legacy;
        TMP_Text renown;
        TMP_Text power;
        TMP_Text wealth;
        TMP_Text worldName;
        TMP_Text playerAge;
        Image worldIcon;
        Image worldDifficultyIcon;
        Button continueButton;
        Button deleteButton;

        /// <summary>
        /// The header's fileName is appended to this root with no separator added in between.
        /// </summary>
        string SavePath => Application.persistentDataPath + "/" + Files.Games;

        GameSaveHeader header;

        private void Awake() {
            playerName = gameObject.GetChildByCustomTag<TMP_Text>("Player Name", true);
            saveCreatedDate = gameObject.GetChildByCustomTag<TMP_Text>("Save Created Date Text", true);
            gameDate = gameObject.GetChildByCustomTag<TMP_Text>("Game Date Text", true);
            gameSummary = gameObject.GetChildByCustomTag<TMP_Text>("Game Summary Description", true);
            legacy = gameObject.GetChildByCustomTag<TMP_Text>("Legacy Text", true);
            renown = gameObject.GetChildByCustomTag<TMP_Text>("Renown Text", true);
            power = gameObject.GetChildByCustomTag<TMP_Text>("Power Text", true);
            wealth = gameObject.GetChildByCustomTag<TMP_Text>("Wealth Text", true);
            worldName = gameObject.GetChildByCustomTag<TMP_Text>("World Name Text", true);
            playerAge = gameObject.GetChildByCustomTag<TMP_Text>("Player Age Text", true);
            worldIcon = gameObject.GetChildByCustomTag<Image>("World Icon", true);
            worldDifficultyIcon = gameObject.GetChildByCustomTag<Image>("World Difficulty Icon", true);
            continueButton = gameObject.GetChildByCustomTag<Button>("Continue Button", true);
            deleteButton = gameObject.GetChildByCustomTag<Button>("Delete Button", true);
        }

        private void OnEnable() {
            continueButton.onClick.AddListener(HandleContinue);
            deleteButton.onClick.AddListener(HandleDelete);
        }

        private void OnDisable() {
            continueButton.onClick.RemoveListener(HandleContinue);
            deleteButton.onClick.RemoveListener(HandleDelete);
        }

        public void SetInitialData(GameSaveHeader header) {
            this.header = header;
            playerName.text = header.playerName;

            // The shown creation time is the info file's last write time on disk, not a value kept
            // in the header, so rewriting that file changes it.
            DateTime saveCreatedDateTime = File.GetLastWriteTime(SavePath + header.fileName + GameSaveSystem.InfoFile);
            // The date shows the full month name, a two-digit day and a four-digit year, and the
            // time is in 12-hour form with an AM/PM designator.
            saveCreatedDate.text = string.Format("Save Created: {0} at {1}", saveCreatedDateTime.ToString("MMMM dd, yyyy"), saveCreatedDateTime.ToString("hh:mm tt"));
            gameDate.text = header.GetGameWorldDate().ToString();
            gameSummary.text = header.worldInfo;
            // N0 gives group separators and no decimals; for example, 12345 becomes 12,345 under
            // an English culture.
            legacy.text = header.legacy.ToString("N0");
            renown.text = header.renown.ToString("N0");
            power.text = header.power.ToString("N0");
            wealth.text = header.wealth.ToString("N0");
            worldName.text = header.name;
            // The age is followed directly by "yo", with no space.
            playerAge.text = header.GetPlayerAge().ToString() + "yo";
        }

        private void HandleContinue() {
            // The returned task is not awaited, so the click handler returns at once.
            LoadAndRunGame().DLogMultithreadedExceptions();
        }

        public async Task LoadAndRunGame() {
            LoadActionQueue queue = new LoadActionQueue();

            // Load fills the queue, and the same queue is then handed to StartGameFromInstance.
            GameSaveSystems.GameLoader.Load(queue, SavePath, header.fileName, false);
            // The second argument is true here, while WindowChooseWorld's LoadAndRunGame passes
            // false.
            await ApplicationMaster.Instance.StartGameFromInstance(null, true, queue).DLogMultithreadedExceptions();
        }

        private void HandleDelete() {
            // This catches a delete click that comes before SetInitialData has run.
            if (header == null) {
                DLogger.Error(705, "Could not delete save file because the header was null");
                return;
            }
            ApplicationMaster.Instance.ShowWarningMessage("Are you sure you want to delete " + header.name + "?", DeleteSaveConfirmed);
        }

        private void DeleteSaveConfirmed() {
            // The path is built from ApplicationMaster's persistentPath rather than SavePath, so
            // both roots must agree for the delete to reach the shown save. When the folder is
            // missing, nothing is deleted but the refresh messages still go out.
            if (Directory.Exists(ApplicationMaster.Instance.persistentPath + "/" + Files.Games + header.fileName))
                Directory.Delete(ApplicationMaster.Instance.persistentPath + "/" + Files.Games + header.fileName, true);
            Messenger.Broadcast(Events.UpdateContinueButton);
            Messenger.Broadcast(Events.RefreshLoadSaves);
        }
    }
}
