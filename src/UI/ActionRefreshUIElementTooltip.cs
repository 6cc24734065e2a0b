/*
 * Provides a scripted action that calls RefreshTooltip on a UI element. The contract reads as
 * "Refresh [UI Element]'s tooltip, if it is currently displaying." Execute resolves the element
 * and makes one synchronous call on it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionRefreshUIElementTooltip : ActionBase
	{
		public ActionRefreshUIElementTooltip()
		{
			contract.label = "Refresh UI Element Tooltip";
			contract.description = "Refreshes the tooltip for the given UI Element, if it is currently displaying.";
			contract.AddText("Refresh ");
			contract.AddRequirement<BaseUIElement>("UI Element");
			contract.AddText("'s tooltip, if it is currently displaying.");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The element is evaluated from the first argument in the trigger's context.
			BaseUIElement baseUIElement = await Extract<BaseUIElement>(args, 0, triggerContext);

			// RefreshTooltip is synchronous, so nothing is awaited after the argument has been
			// extracted.
			baseUIElement.RefreshTooltip();
		}

		public override string GetTypeName()
		{
			return "RefreshUIElementTooltip";
		}
	}
}
