/*
 * Opens the spell castbox window: the single Spell argument, declared at index 0 by the
 * constructor's contract, is evaluated in the trigger context and handed to
 * WindowCastboxSpell.Create.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Defiance;
using Archmage.DataStructure;

namespace Archmage
{
    public class ActionOpenCastbox : ActionBase
    {
        public ActionOpenCastbox()
        {
            contract.label = "Open Castbox";
            contract.description = "Opens the castbox for the given spell.";
            contract.AddText("Open the Castbox for ");
            contract.AddRequirement<Spell>("Spell");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            Spell spell = await Extract<Spell>(args, 0, triggerContext);

            // Nothing is awaited, so the action completes right after the window is created.
            UI.WindowCastboxSpell.Create(spell);
        }


        public override string GetTypeName() => "OpenCastbox";
    }
}
