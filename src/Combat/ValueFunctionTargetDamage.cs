/*
 * Returns the Damage instance that the evaluation context holds for this function; it takes no
 * arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetDamage : ValueFunctionBase
    {
        public ValueFunctionTargetDamage()
        {
            contract.label = "Target Battle Damage";
            contract.AddText("Return the target battle damage.");
            contract.deliverType = typeof(Damage);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The Damage is returned as the context supplies it. Its amounts are not calculated
            // here, unlike the estimate functions that call CalculateDamage.
            return await context.Get<ValueFunctionTargetDamage, Damage>();
        }


        public override string GetTypeName()
        {
            return "TargetBattleDamage";
        }
    }
}
