/*
 * Provides a scripted action that disables every UI element carrying a given tag. It resolves the
 * tag string from its single argument. It then leaves the bulk work to
 * UIElementManager.DisableAllWithTag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionDisableUIElementsWithTag : ActionBase
	{
		public ActionDisableUIElementsWithTag()
		{
			contract.label = "Disable UI Elements with Tag";
			contract.description = "Disables the UI Elements with the given tag.";
			contract.AddText("Disable UI Elements with the tag ");
			contract.AddRequirement<string>("Tag");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The tag is evaluated from the first argument before the manager is called, so any
			// expression is fully resolved first.
			string tag = await Extract<string>(args, 0, triggerContext);

			// The manager does the lookup and disabling, so this action holds no element
			// references itself.
			UIElementManager.DisableAllWithTag(tag);
		}

		public override string GetTypeName()
		{
			return "DisableUIElementsWithTag";
		}
	}
}
