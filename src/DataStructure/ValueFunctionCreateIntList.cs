/*
 * A value function that builds a new List of ints from a leading count and that many int
 * arguments. The contract shows three slots and an ellipsis, while GetValue reads as many ints as
 * the count says.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCreateIntList : ValueFunctionBase
    {
        public ValueFunctionCreateIntList() : base()
        {
            contract.label = "Create Int List";
            contract.description = "Creates a new list of ints.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" ints: ");
            contract.AddRequirement<int>("Int 1");
            contract.AddText(", ");
            contract.AddRequirement<int>("Int 2");
            contract.AddText(", ");
            contract.AddRequirement<int>("Int 3");
            contract.AddText("...");

            contract.deliverType = typeof(List<int>);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int count = await Extract<int>(vars, 0, context);

            var list = new List<int>();
            // With count 3 and arguments 4, 5, 6, the list is [4, 5, 6]; a count of zero or less
            // gives an empty list.
            for (int i = 0; i < count; i++)
            {
                list.Add(await Extract<int>(vars, i + 1, context));
            }

            return list;
        }

        public override string GetTypeName()
        {
            return "CreateIntList";
        }
    }
}
