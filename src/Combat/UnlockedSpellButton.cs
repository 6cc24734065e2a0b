/*
 * Fills an unlocked-spell button from a spell guid: the icon and type-icon sprites, the name, the
 * owner context and the template's tooltip. Create picks the prefab variant by appending the
 * school to the path.
 */
using Archmage.UI;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Context = Archmage.DataStructure.Context;

namespace Archmage.Combat
{
    public class UnlockedSpellButton : BaseUIElement
    {
        [GetByTag("Background")][SerializeField]
        public Image background;
        [GetByTag("TypeIcon")][SerializeField]
        public Image typeIcon;
        [GetByTag("NameTextbox")]
        [SerializeField] private TMP_Text spellNameText;

        public void Initialize(string spellGuid)
        {
            Spell spell = Spells.GetSpellByTemplateId(spellGuid);
            SpellTemplate template = spell.template;
            
            // Both sprites are looked up in SpriteCache by the icon keys the template returns.
            background.sprite = SpriteCache.GetIcon(template.GetIcon());
            typeIcon.sprite = SpriteCache.GetIcon(template.GetUseTypeIcon());
            spellNameText.text = template.GetName();

            Context ownerContext = spell.GetOwnerContext();
            // The evaluate value is null because SetupInternal reads nothing from it. The owner
            // context is what the tooltip is evaluated against.
            Setup(null, ownerContext);
            
            evaluateValueTooltip = template.GetEvaluateValue("tooltip");
        }

        protected override void SetupInternal()
        {
            //noop!
        }

        public static UnlockedSpellButton Create(Transform transformParent, School school, string spellGuid)
        {
            // The path ends in the school's string form, so each school needs its own prefab at a
            // matching path.
            UnlockedSpellButton instance =
                ResourceLoader.GetPrefabInstance<UnlockedSpellButton>(transformParent,
                    $"UI/MagicProgressionPanel/Spell/UnlockedSpell{school}");
            instance.Initialize(spellGuid);
            return instance;
        }
    }
}
