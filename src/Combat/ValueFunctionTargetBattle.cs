/*
 * Returns the Battle that the evaluation context holds for this function; no requirements are
 * declared.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetBattle : ValueFunctionBase
    {
        public ValueFunctionTargetBattle()
        {
            contract.label = "Target Battle";
            contract.AddText("Return target battle.");
            contract.deliverType = typeof(Battle);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Mirrors the MyBattle function except for the class passed as context.Get's first
            // type argument.
            return await context.Get<ValueFunctionTargetBattle, Battle>();
        }

        public override string GetTypeName()
        {
            return "TargetBattle";
        }
    }
}
