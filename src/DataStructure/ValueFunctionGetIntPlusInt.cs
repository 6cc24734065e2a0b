/*
 * Adds two int arguments: the constructor builds the contract "Add Int 1 and Int 2." with an int
 * result, and GetValue awaits both values and returns their sum boxed as object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionGetIntPlusInt : ValueFunctionBase
    {
        public ValueFunctionGetIntPlusInt() : base()
        {
            contract.label = "Add Int to Int";
            contract.description = "Adds two ints.";
            contract.AddText("Add ");
            contract.AddRequirement<int>("Int 1");
            contract.AddText(" and ");
            contract.AddRequirement<int>("Int 2");
            contract.AddText(".");

            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int num1 = await Extract<int>(vars, 0, context);
            int num2 = await Extract<int>(vars, 1, context);

            // In an unchecked context the sum wraps on overflow: int.MaxValue plus 1 gives
            // int.MinValue.
            return num1 + num2;
        }

        public override string GetTypeName()
        {
            return "GetIntPlusInt";
        }
    }
}
