/*
 * Provides a scripted action that enables every UI element carrying a given tag. It resolves the
 * tag string from its single argument. It then passes the tag to
 * UIElementManager.EnableAllWithTag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionEnableUIElementsWithTag : ActionBase
	{
		public ActionEnableUIElementsWithTag()
		{
			contract.label = "Enable UI Elements with Tag";
			contract.description = "Enables the UI Elements with the given tag.";
			contract.AddText("Enable UI Elements with the tag ");
			contract.AddRequirement<string>("Tag");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The tag is evaluated from the first argument in the trigger's context.
			string tag = await Extract<string>(args, 0, triggerContext);

			// The manager finds the matching elements and enables them, so this action keeps no
			// element references itself.
			UIElementManager.EnableAllWithTag(tag);
		}

		public override string GetTypeName()
		{
			return "EnableUIElementsWithTag";
		}
	}
}
