/*
 * Returns the caster that the evaluation context holds for this function; it takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionMyCaster : ValueFunctionBase
    {
        public ValueFunctionMyCaster()
        {
            contract.label = "My Caster Battle Object";
            contract.AddText("Return my caster battle object.");
            contract.deliverType = typeof(IDamageSource);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The context is queried for a BattleObject, although the constructor declares
            // IDamageSource as the delivery type.
            return await context.Get<ValueFunctionMyCaster, BattleObject>();
        }

        public override string GetTypeName()
        {
            return "MyCaster";
        }
    }
}
