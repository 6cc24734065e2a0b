/*
 * A value function that builds a new List of floats from a leading count and that many float
 * arguments. The contract shows three slots and an ellipsis, while GetValue reads as many floats
 * as the count says.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCreateFloatList : ValueFunctionBase
    {
        public ValueFunctionCreateFloatList() : base()
        {
            contract.label = "Create Float List";
            contract.description = "Creates a new list of floats.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" floats: ");
            contract.AddRequirement<float>("Float 1");
            contract.AddText(", ");
            contract.AddRequirement<float>("Float 2");
            contract.AddText(", ");
            contract.AddRequirement<float>("Float 3");
            contract.AddText("...");

            contract.deliverType = typeof(List<float>);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int count = await Extract<int>(vars, 0, context);

            var list = new List<float>();
            // With count 2 and arguments 1.5 and 3, the list is [1.5, 3]; a count of zero or less
            // gives an empty list.
            for (int i = 0; i < count; i++)
            {
                list.Add(await Extract<float>(vars, i + 1, context));
            }

            return list;
        }

        public override string GetTypeName()
        {
            return "CreateFloatList";
        }
    }
}
