/*
 * A value function that takes a float and an int and delivers a bool telling whether the float,
 * rounded to the nearest whole number, equals the int. Both arguments are read by position in
 * contract order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionDoesFloatRoundToInt : ValueFunctionBase
    {
        public ValueFunctionDoesFloatRoundToInt() : base()
        {
            contract.label = "Does Float Round to Int?";
            contract.description = "Returns true if the float rounds to the int.";
            contract.AddText("Does ");
            contract.AddRequirement<float>("Float");
            contract.AddText(" round to ");
            contract.AddRequirement<int>("Int");
            contract.AddText("?");

            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            float x = await Extract<float>(vars, 0, context);
            int n = await Extract<int>(vars, 1, context);

            // Rounds to the nearest int, with halves going to the even one: 2.5 rounds to 2.
            return (int) System.Math.Round(x) == n;
        }

        public override string GetTypeName()
        {
            return "DoesFloatRoundToInt";
        }
    }
}
