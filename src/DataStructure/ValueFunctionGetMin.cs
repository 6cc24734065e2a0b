/*
 * Picks the smaller of two float arguments: the constructor builds the contract "The smaller of
 * Float 1 and Float 2." with a float result, and GetValue awaits both and compares them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetMin : ValueFunctionBase
    {
        public ValueFunctionGetMin() : base()
        {
            contract.label = "Get Min";
            contract.description = "Returns the smaller of two floats.";
            contract.AddText("The smaller of ");
            contract.AddRequirement<float>("Float 1");
            contract.AddText(" and ");
            contract.AddRequirement<float>("Float 2");
            contract.AddText(".");

            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            float num1 = await Extract<float>(vars, 0, context);
            float num2 = await Extract<float>(vars, 1, context);

            // Math.Min on floats returns NaN if either input is NaN; otherwise 3 and -2 give -2.
            return System.Math.Min(num1, num2);
        }

        public override string GetTypeName()
        {
            return "GetMin";
        }
    }
}
