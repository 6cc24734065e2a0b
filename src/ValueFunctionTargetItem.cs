/*
 * Defines a value function with no requirements that returns the target Item held by the
 * evaluation context.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionTargetItem : ValueFunctionBase
    {

        public ValueFunctionTargetItem()
        {
            contract.label = "Target Item";
            contract.AddText("Return the target item.");
            contract.deliverType = typeof(Item);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Passes its own class and Item as the type arguments of Context.Get; vars are
            // ignored.
            return await context.Get<ValueFunctionTargetItem, Item>();
        }

        public override string GetTypeName()
        {
            return "TargetItem";
        }
    }
}
