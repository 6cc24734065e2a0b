/*
 * Returns the BattleBuff that the evaluation context supplies for this function, with no inputs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionMyBattleBuff : ValueFunctionBase
    {
        public ValueFunctionMyBattleBuff()
        {
            contract.label = "My Battle Buff";
            contract.AddText("Return trigger subscriber battle buff.");
            contract.deliverType = typeof(BattleBuff);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Only the context lookup runs here. The TargetBattleBuff function passes its own
            // class instead, so the two differ only in that type argument.
            return await context.Get<ValueFunctionMyBattleBuff, BattleBuff>();
        }

        public override string GetTypeName()
        {
            return "MyBattleBuff";
        }
    }
}
