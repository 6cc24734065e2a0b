/*
 * Returns the caster that the evaluation context holds for this function; it takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetCaster : ValueFunctionBase
    {
        public ValueFunctionTargetCaster()
        {
            contract.label = "Caster Battle Object";
            contract.AddText("Return target caster battle object.");
            contract.deliverType = typeof(IDamageSource);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The context is queried for a BattleObject, though the constructor declares
            // IDamageSource as the delivery type, the same pairing the MyCaster function uses.
            return await context.Get<ValueFunctionTargetCaster, BattleObject>();
        }

        public override string GetTypeName()
        {
            return "TargetCaster";
        }
    }
}
