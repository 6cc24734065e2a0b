/*
 * Defines a value function with no requirements that returns the Character held by the evaluation
 * context for it; vars are not read.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionMyCharacter : ValueFunctionBase
    {

        public ValueFunctionMyCharacter()
        {
            contract.label = "My Character";
            contract.AddText("Returns this character.");
            contract.deliverType = typeof(Character);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // The class passes itself as the first type argument of Context.Get; TargetCharacter
            // also yields a Character but passes its own class.
            var character = await context.Get<ValueFunctionMyCharacter, Character>();

            return character;
        }

        public override string GetTypeName()
        {
            return "MyCharacter";
        }
    }
}
