/*
 * Provides a scripted action that removes the camera border drawn for a spell. It resolves the
 * spell from its single argument. It then asks SpellCastingBorderManager to remove that spell's
 * border, mirroring ActionShowSpellBorder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    public class ActionHideSpellBorder : ActionBase
	{
		public ActionHideSpellBorder()
		{
			contract.label = "Hide Spell Border";
			contract.description = "Hides a border for the given spell.";
			contract.AddText("Hide a border around the camera for ");
			contract.AddRequirement<Spell>("Spell");
			contract.AddText(".");
		}

		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			// The spell is evaluated from the first argument in the trigger's context.
			Spell spell = await Extract<Spell>(args, 0, triggerContext);

			// The spell is the key the border manager uses, so this removes the border created for
			// this spell by CreateSpellBorder.
			SpellCastingBorderManager.RemoveSpellBorder(spell);
		}

		public override string GetTypeName()
		{
			return "HideSpellBorder";
		}
	}
}
