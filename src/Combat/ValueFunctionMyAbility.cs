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
    public class ValueFunctionMyAbility : ValueFunctionBase
    {
        public ValueFunctionMyAbility()
        {
            contract.label = "My Ability";
            contract.AddText("Return subscribing ability.");
            contract.deliverType = typeof(EnemyAbility);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // This class is the first type argument to context.Get, which ties the lookup to this
            // function type, and EnemyAbility is the type asked for.
            return await context.Get<ValueFunctionMyAbility, EnemyAbility>();
        }

        public override string GetTypeName()
        {
            return "MyAbility";
        }
    }
}
