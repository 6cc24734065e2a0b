/*
 * Draws a random float between two float arguments: the contract reads "Get a random float between
 * Float 1 and Float 2." and GetValue awaits both bounds in that order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetRandomFloatWithinRange : ValueFunctionBase
    {
        public ValueFunctionGetRandomFloatWithinRange() : base()
        {
            contract.label = "Get a Random Float Within a Range";
            contract.AddText("Get a random float between ");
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

            // Both bounds go to utility.RandomRange as given, first then second, with no
            // reordering or check here.
            return utility.RandomRange(num1, num2);
        }

        public override string GetTypeName()
        {
            return "GetRandomFloatWithinRange";
        }
    }
}
