/*
 * Fills a locked split-spell card from unlock data. It shows the required level as text and sets
 * the icons of the first two unlock spells, left and right. Each icon carries that spell's
 * tooltip, evaluated in its owner's context. Create instantiates the prefab under a parent and
 * initializes it in one step.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage.Combat
{
    public class LockedSplitSelectSpell : MonoBehaviour
    {
        [GetByTag("Spell Image Left")]
        [SerializeField] private ImageElement leftIcon;
        [GetByTag("Spell Image Right")]
        [SerializeField] private ImageElement rightIcon;
        [GetByTag("Requirements")]
        [SerializeField] private TMP_Text requirementText;

        /// <summary>
        /// Expects at least two entries in unlockSpells, and reads only indexes 0 and 1.
        /// </summary>
        public void Initialize(SpellButtonUnlockData unlockData)
        {
            requirementText.text = $"Level Required: {unlockData.unlockLevelRequisite}";

            LoadOnImage(unlockData.unlockSpells[0].spellGuid, leftIcon);
            LoadOnImage(unlockData.unlockSpells[1].spellGuid, rightIcon);
        }

        /// <summary>
        /// The image gets the template's icon and its "tooltip" evaluate value. The owner context
        /// is passed along, so the tooltip is evaluated against the spell's owner.
        /// </summary>
        private void LoadOnImage(string spellGuid, ImageElement image)
        {
            Spell spell = Spells.GetSpellByTemplateId(spellGuid);
            SpellTemplate template = spell.template;
            DataStructure.Context ownerContext = spell.GetOwnerContext();
            EvaluateValue tooltipEvaluate = template.GetEvaluateValue("tooltip");
            UIImageData uiImageData = new UIImageData(template.GetIcon(), tooltipEvaluate);
            image.Overwrite(uiImageData, ownerContext);
        }

        public static LockedSplitSelectSpell Create(Transform transformParent, SpellButtonUnlockData spellData)
        {
            LockedSplitSelectSpell instance = ResourceLoader.GetPrefabInstance<LockedSplitSelectSpell>(transformParent, "UI/MagicProgressionPanel/Spell/LockedSpellSplit");
            instance.Initialize(spellData);
            return instance;
        }
    }
}
