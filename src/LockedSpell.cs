/*
 * Shows a spell that is still locked. Create instantiates the prefab, and Initialize fills in its
 * icon, level requirement and tooltip from the unlock data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Archmage.GameSaveSystems;
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.UI;
using Defiance;

namespace Archmage
{
					public class LockedSpell : BaseUIElement
					{
										[GetByTag("Spell Image")][SerializeField] private Image background;
										[GetByTag("Requirements")][SerializeField] private TMP_Text requirementText;

										public void Initialize(SpellButtonUnlockData unlockData)
										{
															// Only the first spell of the unlock entry is
															// displayed, so unlockSpells needs at least one
															// entry.
															Spell spell = Spells.GetSpellByTemplateId(unlockData.unlockSpells[0].spellGuid);
															SpellTemplate spellTemplate = spell.template;
															background.sprite = SpriteCache.GetIcon(spellTemplate.GetIcon());
															// The text is plain concatenation, so a requirement
															// of 5 reads "Level Required: 5".
															requirementText.text = "Level Required: " + unlockData.unlockLevelRequisite;
															Context temp = spell.GetOwnerContext();
															Setup(null, temp);
															evaluateValueTooltip = spellTemplate.GetEvaluateValue("tooltip");

					}

					/// <summary>
					/// Left empty; all setup happens in Initialize.
					/// </summary>
					protected override void SetupInternal()
					{

										}

										public static LockedSpell Create(Transform transformParent, SpellButtonUnlockData spellData)
										{
															LockedSpell spell = ResourceLoader.GetPrefabInstance<LockedSpell>(transformParent, "UI/MagicProgressionPanel/Spell/LockedSpell");
															spell.Initialize(spellData);

															return spell;
					}
}
}
