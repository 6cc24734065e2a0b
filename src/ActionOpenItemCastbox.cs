/*
 * Opens the item castbox window: the single Item argument, declared at index 0 by the
 * constructor's contract, is evaluated in the trigger context and handed to
 * WindowCastboxItem.Create.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Defiance;
using Archmage.DataStructure;

namespace Archmage
{
    public class ActionOpenItemCastbox : ActionBase
    {
        public ActionOpenItemCastbox()
        {
            contract.label = "Open Item Castbox";
            contract.description = "Opens the castbox for the given item or weapon.";
            contract.AddText("Open the Castbox for ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            Item item = await Extract<Item>(args, 0, triggerContext);

            // Nothing is awaited, so the action completes right after the window is created.
            UI.WindowCastboxItem.Create(item);
        }


        public override string GetTypeName() => "OpenItemCastbox";
    }
}
