/*
 * Defines a value function that takes an Item from slot 0 and returns its GetGoldValue result as
 * the item's cost, declared as Int32.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetItemCost : ValueFunctionBase
    {

        public ValueFunctionGetItemCost()
        {
            contract.label = "Get Item Cost";
            contract.AddText("Return the cost for the item ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(".");
            contract.deliverType = typeof(Int32);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            Item item = await Extract<Item>(vars, 0, context, null);

            // A null item throws NullReferenceException here instead of giving a cost of zero.
            return item.GetGoldValue();
        }

        public override string GetTypeName()
        {
            return "GetItemCost";
        }
    }
}
