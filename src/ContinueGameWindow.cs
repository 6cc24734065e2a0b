/*
 * Window that lists saved games as ContinueGameButton entries. ShowWindow must run first: it loads
 * the entry prefab once, finds the container by custom tag and rebuilds the list before activating
 * the window. Each refresh destroys the existing entries and creates one per non-null header. A
 * RefreshLoadSaves broadcast, sent after a save is deleted, triggers the same rebuild while the
 * window is enabled.
 */
using Defiance;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class ContinueGameWindow : MonoBehaviour {
        const string loadSavePrefabPath = "UI/Windows/WindowContinue/LoadSavePanel";

        List<GameSaveHeader> headers = new List<GameSaveHeader>();

        GameObject loadSavePrefab;
        Transform loadSaveContainer;

        private void OnEnable() {
            gameObject.GetChildByCustomTag<Button>("BackButton", true).onClick.AddListener(HideWindow);
            Messenger.AddListener(Events.RefreshLoadSaves, RefreshChooseSaveDisplayWindow);
        }

        private void OnDisable() {
            gameObject.GetChildByCustomTag<Button>("BackButton", true).onClick.RemoveListener(HideWindow);
            Messenger.RemoveListener(Events.RefreshLoadSaves, RefreshChooseSaveDisplayWindow);
        }

        void HideWindow() {
            gameObject.SetActive(false);
        }

        public void RefreshChooseSaveDisplayWindow() {
            headers = GameSaveSystem.LoadSaveHeaderData();
            SetupLoadSaveButtons(headers);
        }

        void SetupLoadSaveButtons(List<GameSaveHeader> headers) {
            // Clearing first keeps entries from piling up across refreshes.
            ExtensionMethodsUnity.DestroyAllChildren(loadSaveContainer.transform);

            foreach (var header in headers) {
                if (header == null) {
                    // A null header is logged and skipped so that the remaining saves still list.
                    DLogger.Error(707, "GameSaveHeader was null when setting up the world buttons. Skipping over this save file.");
                    continue;
                }
                UnityUtility.InstantiateGUIChild(loadSaveContainer.transform, loadSavePrefab).GetComponent<ContinueGameButton>().SetInitialData(header);
            }
        }

        public void ShowWindow() {
            if (loadSavePrefab == null) {
                loadSavePrefab = Resources.Load<GameObject>(loadSavePrefabPath);
            }
            // The container is looked up on every show, before the refresh that fills it.
            loadSaveContainer = gameObject.GetChildByCustomTags<Transform>("Save Container");
            RefreshChooseSaveDisplayWindow();
            gameObject.SetActive(true);
        }
    }
}
