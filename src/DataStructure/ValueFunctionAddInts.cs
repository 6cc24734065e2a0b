/*
 * Provides an evaluate value that sums a counted run of int arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionAddInts : ValueFunctionBase
    {
        public ValueFunctionAddInts() : base()
        {
            contract.label = "Add Ints";
            contract.description = "This can add ints together.";
            contract.AddText("Add ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" ints: ");
            contract.AddRequirement<int>("Int 1");
            contract.AddText(", ");
            contract.AddRequirement<int>("Int 2");
            contract.AddText(", ");
            contract.AddRequirement<int>("Int 3");
            contract.AddText("...");

            // deliverType declares int, which matches the value GetValue returns.
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Argument 0 is the count, and arguments 1 through count are summed. For example, 3,
            // 4, 5, 6 gives 4 + 5 + 6 = 15, and a count of zero or less gives 0.
            int intCount = await Extract<int>(vars, 0, context);

            int result = 0;
            for (int i = 0; i < intCount; i++)
            {
                result += await Extract<int>(vars, i + 1, context);
            }

            return result;
        }

        public override string GetTypeName()
        {
            return "AddInts";
        }
    }
}
