/*
 * Defines a value function that takes an Item from slot 0 and returns the result of the item's
 * Clone method, not the input item itself, declared as an Item.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetItemClone : ValueFunctionBase
    {

        public ValueFunctionGetItemClone()
        {
            contract.label = "Get Item Clone";
            contract.AddText("Return a clone of the item ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(".");
            contract.deliverType = typeof(Item);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            Item item = await Extract<Item>(vars, 0, context, null);

            // A null item throws NullReferenceException before Clone runs.
            return item.Clone();
        }

        public override string GetTypeName()
        {
            return "GetItemClone";
        }
    }
}
