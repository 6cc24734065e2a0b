/*
 * Runs one ActionEvaluate supplied as an argument value, in the caller's context with no child
 * context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionRunStoredAction : ActionBase
    {
        public ActionRunStoredAction()
        {
            contract.label = "Run Stored Action";
            contract.description = "Runs an Action stored in an evaluate";
            contract.AddText("Run ");
            contract.AddRequirement<ActionEvaluate>("Action Evaluate");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // Uses Extract rather than ExtractEvaluate, as the loops do, so the argument is
            // evaluated and its result must be an ActionEvaluate.
            var actionEvaluate = await this.Extract<ActionEvaluate>(args, 0, triggerContext);
            await actionEvaluate.Execute(triggerContext);
        }

        public override string GetTypeName()
        {
            return "RunStoredAction";
        }
    }
}
