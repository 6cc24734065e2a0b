/*
 * Defines a value function with no requirements that returns the target Character held by the
 * evaluation context.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionTargetCharacter : ValueFunctionBase
    {

        public ValueFunctionTargetCharacter()
        {
            contract.label = "Target Character";
            contract.AddText("Returns the target character.");
            contract.deliverType = typeof(Character);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Passes its own class as the first type argument of Context.Get, which is what sets
            // it apart from MyCharacter and TargetPrimaryRival.
            return await context.Get<ValueFunctionTargetCharacter, Character>();
        }

        public override string GetTypeName()
        {
            return "TargetCharacter";
        }
    }
}
