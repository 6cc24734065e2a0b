/*
 * Provides a scripted action that shows a UI element's tooltip. It resolves the element from its
 * single argument. It then awaits the element's CreateTooltip, so the action does not finish until
 * tooltip creation completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionShowUIElementTooltip : ActionBase
	{
		public ActionShowUIElementTooltip()
		{
			contract.label = "Show UI Element Tooltip";
			contract.description = "Shows the tooltip for the given UI Element.";
			contract.AddText("Show ");
			contract.AddRequirement<BaseUIElement>("UI Element");
			contract.AddText("'s tooltip.");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The element is evaluated from the first argument in the trigger's context.
			BaseUIElement baseUIElement = await Extract<BaseUIElement>(args, 0, triggerContext);

			// With no hover target given, CreateTooltip anchors the tooltip to this element. If
			// the element has no tooltip evaluator set, no tooltip is made.
			await baseUIElement.CreateTooltip();
		}

		public override string GetTypeName()
		{
			return "ShowUIElementTooltip";
		}
	}
}
