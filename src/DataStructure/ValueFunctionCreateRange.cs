/*
 * A value function that builds a Range from a min and a max float, read by position in that order
 * and delivered as a Range.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCreateRange : ValueFunctionBase
    {
        public ValueFunctionCreateRange() : base()
        {
            contract.label = "Create Range";
            contract.description = "Creates a range from a min and a max.";
            contract.AddText("Create a range from ");
            contract.AddRequirement<float>("Min");
            contract.AddText(" to ");
            contract.AddRequirement<float>("Max");
            contract.AddText(".");

            contract.deliverType = typeof(Range);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            float min = await Extract<float>(vars, 0, context);
            float max = await Extract<float>(vars, 1, context);

            // Min and max go to Range exactly as extracted; nothing here reorders or checks them.
            return new Range(min, max);
        }

        public override string GetTypeName()
        {
            return "CreateRange";
        }
    }
}
