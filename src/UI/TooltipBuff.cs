/*
 * Spell effect box shown in a tooltip. Create instantiates the prefab under a parent, and
 * Initialize fills the icon, name and description from the spell, caches its power level and
 * subscribes to the spell's PowerLevelChange. Each change clears the extra block container.
 * OnDestroy removes the subscription.
 */
using Archmage.Combat;
using Archmage.GameSaveSystems;
using Archmage.Utility.Unity;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
	public class TooltipBuff : MonoBehaviour
	{
		#region Components

		[GetByTag("Icon")]
		[SerializeField]
		private Image iconSpell;

		[GetByTag("SpellName")]
		[SerializeField]
		private TMP_Text textSpellName;

		[GetByTag("FlavorText")]
		[SerializeField]
		private TMP_Text flavorText;

		[GetByTag("ExtraBlockContainer")]
		[SerializeField]
		private Transform extraBlockContainer;

		#endregion

		/// <summary>
		/// Power level read once in Initialize; UpdatePowerLevel does not refresh it.
		/// </summary>
		private int powerLevel;
		private Spell spell;

		private void Initialize(Spell spell)
		{
			this.spell = spell;
			// Icon, Name
			iconSpell.sprite = SpriteCache.GetIcon(spell.template.GetIcon(), null);
			textSpellName.text = spell.GetName();

			// Description
			flavorText.text = spell.GetDescription();

			// Blocks
			powerLevel = spell.GetPowerLevel();
			UpdatePowerLevel();
			// The subscription is removed when this tooltip is destroyed.
			spell.PowerLevelChange += UpdatePowerLevel;
		}

		private void OnDestroy()
		{
			// The spell is null when Initialize never ran, and then there is nothing to
			// unsubscribe.
			if (spell != null)
			{
				spell.PowerLevelChange -= UpdatePowerLevel;
			}
		}

		private void UpdatePowerLevel()
		{
			// Clearing on each change keeps blocks built for a previous power level from
			// lingering.
			extraBlockContainer.DestroyAllChildren();
		}

		public static TooltipBuff Create(Transform parentTransform, Spell spell)
		{
			TooltipBuff instance = ResourceLoader.GetPrefabInstance<TooltipBuff>(parentTransform, "UI/SpellTooltip/SpellEffectBox");
			instance.Initialize(spell);
			return instance;
		}
	}
}
