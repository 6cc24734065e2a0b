/*
 * Returns the BattleBuff that the evaluation context supplies for this function, with no inputs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetBattleBuff : ValueFunctionBase
    {
        public ValueFunctionTargetBattleBuff()
        {
            contract.label = "Target Battle Buff";
            contract.AddText("Return target battle buff.");
            contract.deliverType = typeof(BattleBuff);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The lookup uses this class and BattleBuff as type arguments, and a null from the
            // context is returned as is.
            return await context.Get<ValueFunctionTargetBattleBuff, BattleBuff>();
        }

        public override string GetTypeName()
        {
            return "TargetBattleBuff";
        }
    }
}
