/*
 * Defines a value function with no requirements that returns the Item held by the evaluation
 * context.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionMyItem : ValueFunctionBase
    {

        public ValueFunctionMyItem()
        {
            contract.label = "My Item";
            contract.AddText("Return the item for this Evaluate.");
            contract.deliverType = typeof(Item);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Passes its own class and Item as the type arguments of Context.Get, unlike
            // TargetItem, which passes its own.
            return await context.Get<ValueFunctionMyItem, Item>();
        }

        public override string GetTypeName()
        {
            return "MyItem";
        }
    }
}
