/*
 * Fills the legacy panel with a leaderboard that switches between all-time and rival rankings,
 * plus one character's scores, highlights and activity history. Create only instantiates the
 * prefab under the given parent, so callers must then call Initialize with a payload. Initialize
 * shows the all-time board first and fills the details. It hides the rival tab unless the player
 * is aware of rivals. Both tab buttons rebuild the same leaderboard container and swap which
 * header is active, so only one ranking is visible at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using Archmage.Legacy;
using Archmage.RelationshipsTab;
using Defiance;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
  [CommandPrefix("WindowLegacyPanel.")]
  public class WindowLegacyPanel : MonoBehaviour {
    [GetByTag("MainCharacterInfo")] [SerializeField] private RelationshipCharacterContainer mainCharacterInfo;
    [GetByTag("LegacyValue")] [SerializeField] private TMP_Text textLegacyValue;
    [GetByTag("RenownValue")] [SerializeField] private TMP_Text textRenownValue;
    [GetByTag("AffluenceValue")] [SerializeField] private TMP_Text textAffluenceValue;
    [GetByTag("PowerValue")] [SerializeField] private TMP_Text textPowerValue;
    [GetByTag("HighlightsContainer")] [SerializeField] private Transform containerHighlights;
    [GetByTag("LeaderboardContainer")] [SerializeField] private Transform containerLeaderboard;
    [GetByTag("HistoryContainer")] [SerializeField] private Transform containerHistory;

    [GetByTag("AllTimeTab")] [SerializeField]
    private Button buttonAllTimeTab;

    [GetByTag("RivalTab")] [SerializeField]
    private Button buttonRivalTab;

    [GetByTag("AllTimeHeader")] [SerializeField]
    private GameObject allTimeHeaderParent;

    [GetByTag("RivalHeader")] [SerializeField]
    private GameObject rivalsHeaderParent;

    private void Awake() {
      buttonAllTimeTab.onClick.AddListener(() => { ShowAllTime(); });
      buttonRivalTab.onClick.AddListener(() => { ShowRivals(); });
    }

    public void Initialize(LegacyPayload legacyPayload) {
      containerLeaderboard.DestroyAllChildren();
      ShowAllTime();
      ShowLegacyDetails(legacyPayload);

      bool shouldDisplayRivalInformation = RivalLegacyManager.IsPlayerAwareOfRivals();
      buttonRivalTab.gameObject.SetActive(shouldDisplayRivalInformation);
    }

    private void CreateLegacyRows(List<LegacyPayload> legacies) {
      containerLeaderboard.DestroyAllChildren();
      for (int i = 0; i < legacies.Count; i++) {
        LegacyPayload legacy = legacies[i];
        // Each renderer type maps to its own row prefab, and the rank passed is the list position
        // plus one. An unknown or null type throws, which leaves any rows already built in place.
        switch (legacy.rendererType) {
          case "RivalFromCharacter":
            UIRivalLegacyRow.Create(containerLeaderboard, legacy, i + 1);
            break;
          case "AllTimeFromCharacter":
            DLogger.Error(915, "WARNING: AllTimeFromCharacter not implemented yet. Using RivalFromCharacter as a fallback.");
            UIPlayerAllTimeLegacyRow.Create(containerLeaderboard, legacy, i + 1);
            break;
          case "AllTimeFromGreatPerson":
            UIGreatPersonLegacyRow.Create(containerLeaderboard, legacy, i + 1);
            break;
          default:
            throw new Exception(
              $"Could not find legacy renderer type matching type \"{(legacy.rendererType ?? "NULL")}\" requested by the Legacy Payload.");
        }
      }
    }

    private void ShowAllTime() {
      List<LegacyPayload> legacies = LegacyManager.GetAllTimeAndPlayerLegacyPayloadsSorted();
      CreateLegacyRows(legacies);
      allTimeHeaderParent.SetActive(true);
      rivalsHeaderParent.SetActive(false);
    }

    private void ShowRivals() {
      var rivalLegacies = LegacyManager.GetRivalAndPlayerLegacyPayloadsSorted();
      Player player = Game.Instance.player;
      // With no payload for anyone but the player, the tab click does nothing, and the previous
      // rows and header stay as they were.
      if (rivalLegacies.Where(x => x.character != player).Count() <= 0) {
        return;
      }

      CreateLegacyRows(rivalLegacies);
      allTimeHeaderParent.SetActive(false);
      rivalsHeaderParent.SetActive(true);
    }

    private void ShowLegacyDetails(LegacyPayload legacyPayload) {
      mainCharacterInfo.Initialize(legacyPayload.character, null);
      // The "N0" format adds group separators and drops decimals, so a score of 12345 shows as
      // 12,345 under a culture that groups with commas.
      textLegacyValue.text = legacyPayload.legacyScore.ToString("N0");
      textRenownValue.text = legacyPayload.renownScore.ToString("N0");
      textAffluenceValue.text = legacyPayload.affluenceScore.ToString("N0");
      textPowerValue.text = legacyPayload.powerScore.ToString("N0");

      // Both lists are cleared before the null check. A payload without activities therefore shows
      // empty highlights and history, not leftovers from the previously shown character.
      containerHighlights.DestroyAllChildren();
      containerHistory.DestroyAllChildren();
      if (legacyPayload.legacyActivities == null) {
        return;
      }

      List<string> highlights = legacyPayload.GetHighlights();
      foreach (var highlight in highlights) {
        UILegacyHighlightsContainer.Create(containerHighlights, highlight);
      }

      // Each activity adds two children in order, a date line and then its description, so the
      // history alternates date and event entries.
      for (int i = 0; i < legacyPayload.legacyActivities.Count; i++) {
        Archmage.Legacy.LegacyActivity activity = legacyPayload.legacyActivities[i];
        string dateDisplay = activity.date.GetDateDisplay();
        UIHistoryDate.Create(containerHistory, dateDisplay);

        string eventDisplay = activity.GetDescription();
        UIHistoryEvent.Create(containerHistory, eventDisplay);
      }
    }

    public static WindowLegacyPanel Create(Transform transformParent) {
      var window =
        ResourceLoader.GetPrefabInstance<WindowLegacyPanel>(transformParent,
          "UI/Windows/Legacy/LegacyPanel");
      return window;
    }
  }
}
