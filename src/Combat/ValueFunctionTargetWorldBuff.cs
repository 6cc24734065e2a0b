/*
 * Value function that returns the target world buff from the evaluation context and declares Buff
 * as its delivered type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetWorldBuff : ValueFunctionBase
    {
        public ValueFunctionTargetWorldBuff()
        {
            contract.label = "Target World Buff";
            contract.AddText("Return target world buff.");
            contract.deliverType = typeof(Buff);
        }

        /// <summary>
        /// vars is ignored. context.Get takes this class and Buff as type arguments.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetWorldBuff, Buff>();
        }

        public override string GetTypeName()
        {
            return "TargetWorldBuff";
        }
    }
}
