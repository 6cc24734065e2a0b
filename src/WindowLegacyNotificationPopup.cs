/*
 * Builds a popup listing rival and player legacy rows, with a jump to the full legacy tab or a
 * plain close. Create instantiates the prefab under the shared window container and then runs
 * Initialize, by which time Awake has wired both buttons. Initialize clears the leaderboard and
 * fills it from the sorted rival payloads. Either button ends by destroying the popup's
 * GameObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using Archmage.Legacy;
using Archmage.UI;
using Defiance;
using QFSW.QC;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
  [CommandPrefix("WindowLegacyNotification.")]
  public class WindowLegacyNotificationPopup : MonoBehaviour {
    [GetByTag("openAllTime")] [SerializeField] private Button buttonOpenAllTime;
    [GetByTag("CloseWindow")] [SerializeField] private Button closeWindowButton;
    [GetByTag("LeaderboardContainer")] [SerializeField] private Transform containerLeaderboard;

    private void Awake() {
      buttonOpenAllTime.onClick.AddListener(() => { ShowAllTime(); });
      closeWindowButton.onClick.AddListener(() => { ExitNotification(); });
    }

    private void Initialize() {
      containerLeaderboard.DestroyAllChildren();
      ShowRivals();
    }

    private void CreateLegacyRows(List<LegacyPayload> legacies) {
      containerLeaderboard.DestroyAllChildren();
      for (int i = 0; i < legacies.Count; i++) {
        LegacyPayload legacy = legacies[i];
        // Only rival-from-character payloads have a notification row here, and any other renderer
        // type throws and stops the loop. Ranks start at 1, so the third payload shows as rank 3.
        if (legacy.rendererType == "RivalFromCharacter") {
          UIRivalLegacyRow.CreateNotificationRow(containerLeaderboard, legacy, i + 1);
        } else {
          throw new Exception(
            $"Could not find legacy renderer type matching type \"{(legacy.rendererType ?? "NULL")}\" requested by the Legacy Payload.");
        }
      }
    }

    private void ShowRivals() {
      var rivalLegacies = LegacyManager.GetRivalAndPlayerLegacyPayloadsSorted();
      Player player = Game.Instance.player;
      // Rows are built only when at least one payload belongs to someone other than the player. A
      // list holding just the player leaves the leaderboard empty.
      if (rivalLegacies.Where(x => x.character != player).Count() > 0) {
        CreateLegacyRows(rivalLegacies);
      }
    }

    private void ShowAllTime() {
      HUDController.Instance.ToggleTabLegacy();
      ExitNotification();
    }

    public static WindowLegacyNotificationPopup Create() {
      var window = ResourceLoader.GetPrefabInstance<WindowLegacyNotificationPopup>(
        WindowContainer.Get(), "Prefabs/Rivals/RivalsNotificationPopup");
      window.Initialize();
      return window;
    }

    public void ExitNotification() {
      Destroy(gameObject);
    }
  }
}
