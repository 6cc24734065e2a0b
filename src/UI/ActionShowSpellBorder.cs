/*
 * Provides a scripted action that draws a border around the camera for a spell. It resolves the
 * spell from its single argument. It then asks SpellCastingBorderManager to create the border,
 * which ActionHideSpellBorder later removes using the same spell.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionShowSpellBorder : ActionBase
	{
		public ActionShowSpellBorder()
		{
			contract.label = "Show Spell Border";
			contract.description = "Show a border for the given spell.";
			contract.AddText("Show a border around the camera for ");
			contract.AddRequirement<Spell>("Spell");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The spell is evaluated from the first argument in the trigger's context.
			Spell spell = await Extract<Spell>(args, 0, triggerContext);

			// The spell is handed to the border manager, and ActionHideSpellBorder removes the
			// border using the same spell.
			SpellCastingBorderManager.CreateSpellBorder(spell);
		}

		public override string GetTypeName()
		{
			return "ShowSpellBorder";
		}
	}
}
