/*
 * Presents the upgrades unlocked when a spell school gains a rank and reports the player's pick.
 * Create stores the close and selection callbacks before Initialize builds one button per
 * unlockable upgrade, and each button calls SelectionChanged when clicked. Confirming passes the
 * current selection to the selection callback and then closes. Closing runs the close callback,
 * unhooks the confirm listener and destroys the window. The dictionary from upgrade to button is
 * the state shared between building the buttons and rescaling them on each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Archmage.Utility;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
  public class WindowMajorUpgradeUnlockedNotificationPopup : MonoBehaviour {
    [GetByTag("UnlockableSpellButtonsContainer")]
    [SerializeField] private Transform unlockableUpgradesContainer;
    [GetByTag("ConfirmSelectionButton")]
    [SerializeField] private Button confirmSelection;
    [GetByTag("TitleTextbox")]
    [SerializeField] private TMP_Text title;
    [GetByTag("DescriptionTextbox")]
    [SerializeField] private TMP_Text description;
    [GetByTag("BackgroundImage")]
    [SerializeField] private Image backgroundImage;

    public string descriptionText;
    private Action OnWindowClosed;
    private Action<SchoolUpgradeStatus> OnUpgradeSelected;
    private SchoolUpgradeUnlockData schoolUpgradeData;
    private SchoolUpgradeStatus currentSelectedUpgrade;
    private Dictionary<SchoolUpgradeStatus, MagicProgressionUpgradeSelectionButton> upgradeSelectionButtons;

    private void Initialize(SchoolUpgradeUnlockData unlockData, int level) {
      // The confirm listener added here is removed in ExitNotification. The background sprite path
      // ends in the school name, so each school needs its own image.
      confirmSelection.onClick.AddListener(SelectionConfirmed);
      string backgroundImageFilepath = $"Popups/Magic Progression Popup/background{unlockData.unlockSpellSchool}";
      backgroundImage.sprite = SpriteCache.GetImage(backgroundImageFilepath);
      unlockableUpgradesContainer.DestroyAllChildren();
      upgradeSelectionButtons = new Dictionary<SchoolUpgradeStatus, MagicProgressionUpgradeSelectionButton>();
      schoolUpgradeData = unlockData;
      title.text = $"{unlockData.unlockSpellSchool} Magic Increased to Rank {level}!";
      description.text = descriptionText;
      // Confirm starts disabled so the player must pick first. With exactly one upgrade, that
      // upgrade is preselected, confirm is enabled at once, and the buttons are built without
      // selection highlighting.
      confirmSelection.interactable = false;
      // Only need to highlight selected item if the player must make a choice.
      bool shouldHighlightSelection = true;
      if (schoolUpgradeData.upgradeUnlockDataList.Count == 1) {
        currentSelectedUpgrade = schoolUpgradeData.upgradeUnlockDataList.First();
        confirmSelection.interactable = true;
        shouldHighlightSelection = false;
      }

      // Dictionary.Add throws on a duplicate key, so the upgrade list must not hold the same
      // status twice.
      foreach (var upgradeData in schoolUpgradeData.upgradeUnlockDataList) {
        upgradeSelectionButtons.Add(upgradeData, MagicProgressionUpgradeSelectionButton.Create(
          unlockableUpgradesContainer,
          upgradeData,
          SelectionChanged,
          schoolUpgradeData.unlockSpellSchool,
          shouldHighlightSelection)
        );
      }
    }

    public void SelectionConfirmed() {
      OnUpgradeSelected.Invoke(currentSelectedUpgrade);
      ExitNotification();
    }

    public void SelectionChanged(SchoolUpgradeStatus selectedUpgrade) {
      currentSelectedUpgrade = selectedUpgrade;
      confirmSelection.interactable = true;
      // Scales the newly chosen button to 1.1 and the others back to 1.
      foreach (var upgradeKvp in upgradeSelectionButtons) {
        var (upgradeData, buttonComponent) = upgradeKvp;
        buttonComponent.SetScale(upgradeData == currentSelectedUpgrade ? 1.1f : 1f);
      }
    }

    public static WindowMajorUpgradeUnlockedNotificationPopup Create(
        SchoolUpgradeUnlockData unlockData,
        int level,
        Action OnWindowClosed,
        Action<SchoolUpgradeStatus> OnUpgradeSelected) {
      var window = ResourceLoader.GetPrefabInstance<WindowMajorUpgradeUnlockedNotificationPopup>(
        WindowContainer.Get(),
        "Prefabs/Popups/MagicProgressionPopup/GainedMagicMajorUpgradePopup");
      window.OnWindowClosed = OnWindowClosed;
      window.OnUpgradeSelected = OnUpgradeSelected;
      window.Initialize(unlockData, level);
      return window;
    }

    public void ExitNotification() {
      // The close callback runs on every exit, so after a confirmed choice it fires just after
      // OnUpgradeSelected.
      if (OnWindowClosed != null) {
        OnWindowClosed();
      }
      confirmSelection.onClick.RemoveListener(SelectionConfirmed);
      Destroy(gameObject);
    }
  }
}
