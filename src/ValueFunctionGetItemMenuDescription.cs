/*
 * Defines a value function that takes an Item from slot 0 and returns the text of its
 * GetMenuDescription method, declared as a String.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetItemMenuDescription : ValueFunctionBase
    {

        public ValueFunctionGetItemMenuDescription()
        {
            contract.label = "Get Item Menu Description";
            contract.AddText("Return the menu description for the item ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(".");
            contract.deliverType = typeof(String);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            Item item = await Extract<Item>(vars, 0, context, null);

            // The description is fetched again on each evaluation, and a null item throws
            // NullReferenceException.
            return item.GetMenuDescription();
        }

        public override string GetTypeName()
        {
            return "GetItemMenuDescription";
        }
    }
}
