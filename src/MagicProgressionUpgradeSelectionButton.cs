/*
 * Builds one clickable school-upgrade entry for the progression popup from a SchoolUpgradeStatus.
 * Create instantiates a prefab chosen by school and runs Initialize. Initialize keeps the status's
 * upgrade data, passes the whole status to the click callback, and uses the buff template for the
 * first upgrade level to set the icon, the tooltip context and the tooltip evaluator. If that
 * template is not found, the name is still shown but the icon, context and tooltip are left unset.
 */
using Defiance;
using Archmage;
using Archmage.BuffSystem;
using UnityEngine;
using UnityEngine.UI;
using System;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;

namespace Archmage {
public class MagicProgressionUpgradeSelectionButton : BaseUIElement
{
  [GetByTag("SelectionButton")]
  [SerializeField] private Button selectionButton;

  [GetByTag("IconImage")]
  [SerializeField] private Image icon;

  [GetByTag("NameText")]
  [SerializeField] private TMPro.TMP_Text upgradeName;

  [GetByTag("UpgradeDetailsTransform")]
  [SerializeField] private Transform upgradeIncrementBox;

  [GetByTag("UpgradeText")]
  [SerializeField] private TMPro.TMP_Text upgradeText;

  private UpgradeUnlockData upgradeUnlockData;

  private void Initialize(SchoolUpgradeStatus unlockData, Action<SchoolUpgradeStatus> OnSelections, bool canClick)
  {
    upgradeIncrementBox.gameObject.SetActive(false);

    if (canClick)
    {
      selectionButton.enabled = true;

    }
    else
    {
      selectionButton.enabled = false;
    }

    upgradeUnlockData = unlockData.upgrade;
    // Unlike the spell button, the lambda captures the parameter, so a click always reports the
    // status given here.
    selectionButton.onClick.AddListener(() => { OnSelections(unlockData); });

    // Only the level-0 buff guid is used; an empty buffGuidsPerLevel throws here before anything
    // else is set.
    var buffTemplate = Archmage.BuffSystem.Buffs.TryGetBuffTemplate(upgradeUnlockData.buffGuidsPerLevel[0]);
    if (buffTemplate != null)
      icon.sprite = SpriteCache.GetIcon(buffTemplate.Icon);

    upgradeName.text = upgradeUnlockData.name;

    // buffTemplate is dereferenced below, so a missing template ends initialization here.
    if (buffTemplate == null)
      return;

    // A child context keyed by the buff template id is made under the player's owner context.
    var context = Game.Instance.player.GetOwnerContext().CreateChildContext(buffTemplate.Id);
    // Wait blocks until the template is stored, so the context already holds it when Setup runs.
    context.Set<ValueFunctionMyTemplate>(buffTemplate).Wait();

    Setup(null, context);

    evaluateValueTooltip = buffTemplate.GetEvaluateValue("tooltip");
  }

  protected override void SetupInternal()
  {

  }

  public void SetScale(float newScale)
  {
    this.transform.localScale = new Vector3(newScale, newScale, newScale);
  }

  public static MagicProgressionUpgradeSelectionButton Create(Transform transform, SchoolUpgradeStatus unlockData, Action<SchoolUpgradeStatus> OnSelections, string school, bool canClick)
  {
    // School is appended to a fixed prefix, e.g. "Ice" loads
    // ...MagicSchoolProgressionUpgradeButtonIce.
    var btn = ResourceLoader.GetPrefabInstance<MagicProgressionUpgradeSelectionButton>(transform, "Prefabs/Popups/MagicProgressionPopup/UpgradeButtons/MagicSchoolProgressionUpgradeButton" + school);
    
    btn.Initialize(unlockData, OnSelections, canClick);

    return btn;
  }
}
}
