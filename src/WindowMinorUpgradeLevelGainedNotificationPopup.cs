/*
 * Announces stacks gained in a minor spell-school upgrade buff and reports them back on
 * confirmation. Create copies any non-null callbacks onto the window. Initialize then records the
 * buff and stack count, sets the school background and title, and builds a single upgrade display.
 * Confirming hands the buff guid and stack count to the selection callback. Closing then runs the
 * close callback, unhooks the confirm listener and destroys the window.
 */
using System;
using Archmage.BuffSystem;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Archmage.Utility;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
  public class WindowMinorUpgradeLevelGainedNotificationPopup : MonoBehaviour {
    [GetByTag("UpgradesContainer")]
    [SerializeField] private Transform upgradesContainer;
    [GetByTag("ConfirmSelectionButton")]
    [SerializeField] private Button confirmSelection;
    [GetByTag("TitleTextbox")]
    [SerializeField] private TMP_Text title;
    [GetByTag("DescriptionTextbox")]
    [SerializeField] private TMP_Text description;
    [GetByTag("BackgroundImage")]
    [SerializeField] private Image backgroundImage;

    public string descriptionText;
    public Action OnWindowClosed;
    public Action<string, int> OnSelectionMethod;

    public string buffGuid;
    public int stacksAdded;

    private void Initialize(string school, string unlockedBuffGuid, int minorUpgradeStacks, bool isLevelUp, int level) {
      confirmSelection.onClick.AddListener(OnConfirmClicked);
      buffGuid = unlockedBuffGuid;
      stacksAdded = minorUpgradeStacks;
      string backgroundImageFilepath = $"Popups/Magic Progression Popup/background{school}";
      backgroundImage.sprite = SpriteCache.GetImage(backgroundImageFilepath);
      var existingBuff = Game.Instance.player.GetBuffByGuid(unlockedBuffGuid);
      upgradesContainer.DestroyAllChildren();
      // A level-up names the school and new rank, so school X at level 3 gives "X Magic Increased
      // to Rank 3!". Otherwise a generic stack-gain title is used.
      if (isLevelUp) {
        title.text = $"{school} Magic Increased to Rank {level}!";
      } else {
        title.text = "Gained Ranks in a Stackable Upgrade!";
      }

      description.text = descriptionText;
      var buffTemplate = Buffs.TryGetBuffTemplate(unlockedBuffGuid);
      Sprite spriteIcon = SpriteCache.GetIcon(buffTemplate.Icon, null);
      Context context;
      // The display needs a context to evaluate the tooltip. If the player lacks the buff, a new
      // child context of the player is created under the buff guid and given the template, and
      // Wait blocks until that set completes. Otherwise the existing buff's own context is reused.
      if (existingBuff == null) {
        context = Game.Instance.player.GetOwnerContext().CreateChildContext(unlockedBuffGuid);
        context.Set<ValueFunctionMyTemplate>(buffTemplate).Wait();
      } else {
        context = existingBuff.GetOwnerContext();
      }
      // The tooltip is passed only when the template defines a "tooltip" value, and null
      // otherwise.
      SchoolUpgradeButtonUnlocked.Create(
        upgradesContainer,
        school, 
        spriteIcon,
        stacksAdded,
        buffTemplate.HasValue("tooltip") ? buffTemplate.GetEvaluateValue("tooltip") : null,
        context,
        true);
    }

    public static WindowMinorUpgradeLevelGainedNotificationPopup Create(string school, string unlockedBuffGuid,
        int minorUpgradeStacksAcquired, bool isLevelUp, int level, Action OnWindowClosed,
        Action<string, int> OnSelectionMethod) {
      var window = ResourceLoader.GetPrefabInstance<WindowMinorUpgradeLevelGainedNotificationPopup>(
        WindowContainer.Get(),
        "Prefabs/Popups/MagicProgressionPopup/GainedMagicMinorUpgradePopup");
      if (OnWindowClosed != null) {
        window.OnWindowClosed = OnWindowClosed;
      }
      if (OnSelectionMethod != null) {
        window.OnSelectionMethod = OnSelectionMethod;
      }
      window.Initialize(school, unlockedBuffGuid, minorUpgradeStacksAcquired, isLevelUp, level);
      return window;
    }

    public void OnConfirmClicked() {
      OnSelectionMethod.Invoke(buffGuid, stacksAdded);
      ExitNotification();
    }

    public void ExitNotification() {
      if (OnWindowClosed != null) {
        OnWindowClosed();
      }
      confirmSelection.onClick.RemoveListener(OnConfirmClicked);
      Destroy(gameObject);
    }
  }
}
