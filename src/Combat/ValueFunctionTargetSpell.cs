/*
 * Value function that returns the target spell held in the evaluation context and declares Spell
 * as its delivered type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetSpell : ValueFunctionBase
    {
        public ValueFunctionTargetSpell()
        {
            contract.label = "Target Spell";
            contract.AddText("Return target spell.");
            contract.deliverType = typeof(Spell);
        }

        /// <summary>
        /// vars is unused. The lookup is context.Get, with this class and Spell as type arguments.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetSpell, Spell>();
        }

        public override string GetTypeName()
        {
            return "TargetSpell";
        }
    }
}
