/*
 * A value function that builds a new List of strings from a leading count and that many string
 * arguments. The contract shows three slots and an ellipsis, while GetValue reads as many strings
 * as the count says.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCreateStringList : ValueFunctionBase
    {
        public ValueFunctionCreateStringList() : base()
        {
            contract.label = "Create String List";
            contract.description = "Creates a new list of strings.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" strings: ");
            contract.AddRequirement<string>("String 1");
            contract.AddText(", ");
            contract.AddRequirement<string>("String 2");
            contract.AddText(", ");
            contract.AddRequirement<string>("String 3");
            contract.AddText("...");

            contract.deliverType = typeof(List<string>);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int count = await Extract<int>(vars, 0, context);

            var list = new List<string>();
            // With count 2 and the arguments "x" and "y", the list is ["x", "y"]; a count of zero
            // or less gives an empty list.
            for (int i = 0; i < count; i++)
            {
                list.Add(await Extract<string>(vars, i + 1, context));
            }

            return list;
        }

        public override string GetTypeName()
        {
            return "CreateStringList";
        }
    }
}
