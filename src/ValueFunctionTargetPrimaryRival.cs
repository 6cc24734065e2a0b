/*
 * Defines a value function with no requirements that returns the primary rival Character held by
 * the evaluation context.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionTargetPrimaryRival : ValueFunctionBase
    {

        public ValueFunctionTargetPrimaryRival()
        {
            contract.label = "Target Primary Rival";
            contract.AddText("Returns the target primary rival.");
            contract.deliverType = typeof(Character);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Passes its own class as the first type argument of Context.Get, so this lookup
            // differs from TargetCharacter, which yields the same type.
            return await context.Get<ValueFunctionTargetPrimaryRival, Character>();
        }

        public override string GetTypeName()
        {
            return "TargetPrimaryRival";
        }
    }
}
