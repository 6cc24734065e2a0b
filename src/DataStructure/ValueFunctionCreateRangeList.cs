/*
 * A value function that builds a new List of Range values from a leading count and that many Range
 * arguments. The contract shows three slots and an ellipsis, while GetValue reads as many ranges
 * as the count says.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCreateRangeList : ValueFunctionBase
    {
        public ValueFunctionCreateRangeList() : base()
        {
            contract.label = "Create Range List";
            contract.description = "Creates a new list of ranges.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" ranges: ");
            contract.AddRequirement<Range>("Range 1");
            contract.AddText(", ");
            contract.AddRequirement<Range>("Range 2");
            contract.AddText(", ");
            contract.AddRequirement<Range>("Range 3");
            contract.AddText("...");

            contract.deliverType = typeof(List<Range>);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int count = await Extract<int>(vars, 0, context);

            var list = new List<Range>();
            // With count 2, the ranges at positions 1 and 2 are added in order; a count of zero or
            // less gives an empty list.
            for (int i = 0; i < count; i++)
            {
                list.Add(await Extract<Range>(vars, i + 1, context));
            }

            return list;
        }

        public override string GetTypeName()
        {
            return "CreateRangeList";
        }
    }
}
