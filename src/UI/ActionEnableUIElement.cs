/*
 * Provides a scripted action that enables one UI element. The constructor builds the action's
 * contract, which reads as "Enable [UI Element]." Execute resolves the element and sets only its
 * local enable flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionEnableUIElement : ActionBase
	{
		public ActionEnableUIElement()
		{
			contract.label = "Enable UI Element";
			contract.description = "Enables the given UI Element.";
			contract.AddText("Enable ");
			contract.AddRequirement<BaseUIElement>("UI Element");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The first argument is evaluated in the trigger's context into the element to act on.
			BaseUIElement baseUIElement = await Extract<BaseUIElement>(args, 0, triggerContext);

			// Setting the local flag alone does not enable an element that is still disabled
			// globally. The enable hooks run only when both flags end up true.
			baseUIElement.EnableLocally();
		}

		public override string GetTypeName()
		{
			return "EnableUIElement";
		}
	}
}
