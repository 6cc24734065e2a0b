/*
 * Defines a value function that takes an Item from slot 0 and returns the result of GetIcon,
 * declared as a String, so the icon reaches callers as text.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetItemIcon : ValueFunctionBase
    {

        public ValueFunctionGetItemIcon()
        {
            contract.label = "Get Item Icon";
            contract.AddText("Return the icon for the item ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(".");
            contract.deliverType = typeof(String);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            Item item = await Extract<Item>(vars, 0, context, null);

            // A null item throws NullReferenceException here.
            return item.GetIcon();
        }

        public override string GetTypeName()
        {
            return "GetItemIcon";
        }
    }
}
