/*
 * Builds one clickable spell entry for the magic-progression popup. Create instantiates a prefab
 * chosen by school under the given parent, then runs Initialize. Initialize stores the unlock
 * data, enables or disables the button from canClick, and hides the upgrade detail box. It fills
 * the icon and name from the spell looked up by guid, then hands the spell's owner context and its
 * template's "tooltip" evaluator to the base element.
 */
using Defiance;
using Archmage;
using Archmage.Combat;
using UnityEngine;
using UnityEngine.UI;
using System;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;

namespace Archmage {
public class MagicProgressionSpellSelectionButton : BaseUIElement {
    [GetByTag("SelectionButton")]
    [SerializeField] private Button selectionButton;

    [GetByTag("IconImage")]
    [SerializeField] private Image icon;

    [GetByTag("NameText")]
    [SerializeField] private TMPro.TMP_Text spellName;

    [GetByTag("UpgradeDetailsTransform")]
    [SerializeField] private Transform upgradeIncrementBox;

    private SpellUnlockData spellUnlockData;

    /// <summary>
    /// Private, so Create is the only path in. A listener is added on each call and never removed.
    /// </summary>
    private void Initialize(SpellUnlockData unlockData, Action<SpellUnlockData> OnSelections, bool canClick) {
        upgradeIncrementBox.gameObject.SetActive(false);

        if (canClick) {
            selectionButton.enabled = true;

        } else {
            selectionButton.enabled = false;
        }
        spellUnlockData = unlockData;

        // The lambda reads the spellUnlockData field at click time, not the parameter, so the
        // callback gets whatever that field holds when clicked.
        selectionButton.onClick.AddListener(() => { OnSelections(spellUnlockData); });

        var spell = Spells.GetSpellByTemplateId(spellUnlockData.spellGuid);
        var template = spell.template;

        icon.sprite = SpriteCache.GetIcon(template.GetIcon());
        spellName.text = spellUnlockData.name;
        // The spell's own owner context, not a child context, is what the tooltip setup works
        // against.
        var context = (spell.GetOwnerContext());

        Setup(null, context);

        evaluateValueTooltip = template.GetEvaluateValue("tooltip");
    }

    protected override void SetupInternal() {
        
    }

    public void SetScale(float newScale) {
        this.transform.localScale = new Vector3(newScale, newScale, newScale);
    }

    public static MagicProgressionSpellSelectionButton Create(Transform transform, SpellUnlockData unlockData, Action<SpellUnlockData> OnSelections, string school, bool canClick)
    {
      // School is appended to a fixed prefix, so it must match a prefab suffix exactly, e.g.
      // "Fire" loads ...MagicSchoolProgressionButtonFire.
      var btn = ResourceLoader.GetPrefabInstance<MagicProgressionSpellSelectionButton>(transform, "Prefabs/Popups/MagicProgressionPopup/UpgradeButtons/MagicSchoolProgressionButton" + school);
      
      btn.Initialize(unlockData, OnSelections, canClick);

      return btn;
    }
}
}
