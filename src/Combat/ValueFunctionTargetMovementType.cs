/*
 * Value function that returns the target's movement type as a string, taken from the evaluation
 * context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTargetMovementType : ValueFunctionBase
    {
        public ValueFunctionTargetMovementType()
        {
            contract.label = "Target Movement Type";
            contract.AddText("Returns the type of movement made by the target.");
            contract.deliverType = typeof(string);
        }

        /// <summary>
        /// vars is ignored. The value comes from context.Get, with this class and string as type
        /// arguments.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetMovementType, string>();
        }

        public override string GetTypeName()
        {
            return "TargetMovementType";
        }
    }
}
