/*
 * Defines a value function with no requirements that returns the Inventory held by the evaluation
 * context.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionMyInventory : ValueFunctionBase
    {

        public ValueFunctionMyInventory()
        {
            contract.label = "My Inventory";
            contract.AddText("Return this inventory.");
            contract.deliverType = typeof(Inventory);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Passes its own class and Inventory as the type arguments of Context.Get; vars are
            // never read.
            return await context.Get<ValueFunctionMyInventory, Inventory>();
        }

        public override string GetTypeName()
        {
            return "MyInventory";
        }
    }
}
