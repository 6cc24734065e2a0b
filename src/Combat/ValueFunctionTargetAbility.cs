/*
 * Returns the EnemyAbility that the evaluation context holds for this function; it takes no
 * arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetAbility : ValueFunctionBase
    {
        public ValueFunctionTargetAbility()
        {
            contract.label = "Target Ability";
            contract.AddText("Return target ability.");
            contract.deliverType = typeof(EnemyAbility);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Same shape as the MyAbility function, but this class is the first type argument to
            // context.Get.
            return await context.Get<ValueFunctionTargetAbility, EnemyAbility>();
        }

        public override string GetTypeName()
        {
            return "TargetAbility";
        }
    }
}
