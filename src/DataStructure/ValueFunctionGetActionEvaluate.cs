using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Hands an action over as a value without running it, for example to store it or to run it
    /// later with RunStoredAction.
    /// </summary>
    public class ValueFunctionGetActionEvaluate : ValueFunctionBase
    {
        public ValueFunctionGetActionEvaluate() : base()
        {
            contract.label = "Get Action Evaluate";
            contract.description = "Returns an action without running it.";
            contract.AddText("Get ");
            contract.AddRequirement<ActionEvaluate>("Action");
            contract.AddText(" without running it.");

            contract.deliverType = typeof(ActionEvaluate);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await ExtractEvaluate<ActionEvaluate>(vars, 0, context);
        }

        public override string GetTypeName()
        {
            return "GetActionEvaluate";
        }
    }
}
