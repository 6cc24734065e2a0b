/*
 * UI element whose only job is to carry a tooltip. SetupInternal stores the element's own evaluate
 * value as its tooltip value, and OverwriteTooltip reruns Setup to swap in a new value and
 * context.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.UI
{
	public class TooltipTargetElement : BaseUIElement
	{
		public void OverwriteTooltip(EvaluateValue evaluateValue, Context context)
		{
			Setup(evaluateValue, context);
		}

		protected override void SetupInternal()
		{
			evaluateValueTooltip = evaluateValue;
		}

		public static TooltipTargetElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName)
		{
			TooltipTargetElement instance = ResourceLoader.GetPrefabInstance<TooltipTargetElement>(parentTransform, prefabName);
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
