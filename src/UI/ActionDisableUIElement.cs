/*
 * Provides a scripted action that disables one UI element. The constructor builds the action's
 * contract, which reads as "Disable [UI Element]." Execute resolves that element and clears only
 * its local enable flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionDisableUIElement : ActionBase
	{
		public ActionDisableUIElement()
		{
			contract.label = "Disable UI Element";
			contract.description = "Disables the given UI Element.";
			contract.AddText("Disable ");
			contract.AddRequirement<BaseUIElement>("UI Element");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The first argument is evaluated in the trigger's context into the element to act on.
			BaseUIElement baseUIElement = await Extract<BaseUIElement>(args, 0, triggerContext);

			// Only the local flag changes, so the element's disable hooks run only if it was
			// enabled before. If it was already disabled globally, nothing visible happens.
			baseUIElement.DisableLocally();
		}

		public override string GetTypeName()
		{
			return "DisableUIElement";
		}
	}
}
