/*
 * Defines a value function that takes an Item from slot 0 and returns the result of GetName,
 * declared as a String.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetItemName : ValueFunctionBase
    {

        public ValueFunctionGetItemName()
        {
            contract.label = "Get Item Name";
            contract.AddText("Return the name of the item ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(".");
            contract.deliverType = typeof(String);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            Item item = await Extract<Item>(vars, 0, context, null);

            // The name comes from the GetName call on each evaluation, and a null item throws
            // NullReferenceException.
            return item.GetName();
        }

        public override string GetTypeName()
        {
            return "GetItemName";
        }
    }
}
