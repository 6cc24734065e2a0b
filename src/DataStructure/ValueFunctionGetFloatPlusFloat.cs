/*
 * Adds two float arguments: the constructor builds the contract sentence "Add Float 1 and Float
 * 2." with a float result, and GetValue awaits both and returns their sum boxed as object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetFloatPlusFloat : ValueFunctionBase
    {
        public ValueFunctionGetFloatPlusFloat() : base()
        {
            contract.label = "Add Float to Float";
            contract.description = "Adds two floats.";
            contract.AddText("Add ");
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

            // Float sums keep only 24 bits of precision, so 16777216 plus 1 still gives 16777216.
            return num1 + num2;
        }

        public override string GetTypeName()
        {
            return "GetFloatPlusFloat";
        }
    }
}
