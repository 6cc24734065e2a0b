/*
 * A value function that delivers a list of EvaluateValue arguments after a leading count. Only the
 * count is extracted as a value; the items that follow are collected with ExtractEvaluate. The
 * contract shows three slots, but the count alone decides how many are read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionCreateEvaluateValueList : ValueFunctionBase
    {
        public ValueFunctionCreateEvaluateValueList() : base()
        {
            contract.label = "Create Evaluate Value List";
            contract.description = "Creates a list of evaluate values without evaluating them.";
            contract.AddText("Create a list of ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" evaluate values: ");
            contract.AddRequirement<EvaluateValue>("Evaluate Value 1");
            contract.AddText(", ");
            contract.AddRequirement<EvaluateValue>("Evaluate Value 2");
            contract.AddText(", ");
            contract.AddRequirement<EvaluateValue>("Evaluate Value 3");
            contract.AddText("...");

            contract.deliverType = typeof(List<EvaluateValue>);
        }

        /// <summary>
        /// The items are the argument evaluates themselves, so each is evaluated only where the
        /// list is used.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int count = await Extract<int>(vars, 0, context);

            var list = new List<EvaluateValue>();
            // With count 3, positions 1 to 3 are collected; a count of zero or less gives an empty
            // list.
            for (int i = 0; i < count; i++)
            {
                list.Add(await ExtractEvaluate<EvaluateValue>(vars, i + 1, context));
            }

            return list;
        }

        public override string GetTypeName()
        {
            return "CreateEvaluateValueList";
        }
    }
}
