/*
 * Computes the quotient of two float arguments: the constructor builds a contract that reads as
 * the sentence "Divide Float 1 by Float 2." and declares a float result, and GetValue awaits both
 * arguments and divides the first by the second.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetFloatDividedByFloat : ValueFunctionBase
    {
        public ValueFunctionGetFloatDividedByFloat() : base()
        {
            contract.label = "Divide Float by Float";
            contract.description = "Divides the first float by the second.";
            contract.AddText("Divide ");
            contract.AddRequirement<float>("Float 1");
            contract.AddText(" by ");
            contract.AddRequirement<float>("Float 2");
            contract.AddText(".");

            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Index 0 is the dividend and index 1 the divisor, matching the order of the two
            // AddRequirement calls; 7.5 and 2 give 3.75.
            float num1 = await Extract<float>(vars, 0, context);
            float num2 = await Extract<float>(vars, 1, context);

            // Float division: dividing by 0 gives infinity or NaN rather than throwing.
            return num1 / num2;
        }

        public override string GetTypeName()
        {
            return "GetFloatDividedByFloat";
        }
    }
}
