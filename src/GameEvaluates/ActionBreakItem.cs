/*
 * Script action that calls Break on the item given in its single requirement slot.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionBreakItem : ActionBase
    {
        public ActionBreakItem()
        {
            contract.label = "Break Item";
            contract.description = "Breaks an item.";

            contract.AddText("Break ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // Slot 0 is the only argument. A null item would throw at the Break call, since
            // nothing checks it first.
            var itemToBreak = await Extract<Item>(args, 0, triggerContext);
            itemToBreak.Break();
        }

        public override string GetTypeName()
        {
            return "BreakItem";
        }
    }
}
