/*
 * Provides a UI header element with an icon, a title and a flavor-text description. During setup
 * it reads UIDescriptiveHeaderData from its evaluator. It fills the text fields, loads the icon
 * through SpriteCache, and stores the tooltip evaluator for hover.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Archmage.DataStructure;
using Archmage.Combat;
using TMPro;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class DescriptiveHeaderElement : BaseUIElement
	{
		[GetByTag("Icon")][SerializeField]Image icon = null;
		[GetByTag("Name")][SerializeField]TMP_Text header = null;
		[GetByTag("FlavorText")][SerializeField]TMP_Text description = null;

		protected override void SetupInternal() {
			// The data is resolved in the element's own child context, which Setup creates just
			// before this runs.
			UIDescriptiveHeaderData data = evaluateValue.Get<UIDescriptiveHeaderData>(context);

			header.text = data.header;
			description.text = data.description;

			// The icon path is resolved through SpriteCache, with null passed as the second
			// argument.
			icon.sprite = SpriteCache.GetIcon(data.icon, null);

			evaluateValueTooltip = data.tooltipEvaluate;
		}

		/// <summary>
		/// The caller picks the prefab, and Setup runs before the instance is returned, so it is
		/// already registered and filled.
		/// </summary>
		public static DescriptiveHeaderElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName) {
			DescriptiveHeaderElement instance = ResourceLoader.GetPrefabInstance<DescriptiveHeaderElement>(parentTransform, prefabName);
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
