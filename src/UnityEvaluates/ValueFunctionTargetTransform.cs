/*
 * Value function with no inputs that yields the target Transform. The contract has a label and one
 * text piece and declares Transform as its result. GetValue ignores vars and asks the context for
 * the Transform stored under this function type.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Archmage.DataStructure;

namespace Archmage.UnityEvaluates
{
    public class ValueFunctionTargetTransform : ValueFunctionBase
    {
        public ValueFunctionTargetTransform()
        {
            contract.label = "Target Transform";
            contract.AddText("Return the target transform.");
            contract.deliverType = typeof(Transform);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetTransform, Transform>();
        }

        public override string GetTypeName()
        {
            return "TargetTransform";
        }
    }
}
