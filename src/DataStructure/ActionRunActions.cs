/*
 * Runs a counted series of nested actions one after another in the caller's own context, awaiting
 * each before the next starts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionRunActions : ActionBase
    {
        public ActionRunActions()
        {
            contract.label = "Runs a Series of Actions";
            contract.description =
                "If you have an alias or something that can take only one action, but you want to run multiple actions, you can use this.";
            contract.AddText("Run ");
            contract.AddRequirement<int>("Int");
            contract.AddText(" actions on the current thread: ");
            contract.AddRequirement<ActionEvaluate>("Action Evaluate");
            contract.AddText(",");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            int count = await this.Extract<int>(args, 0, triggerContext);
            // Argument 0 holds the count and the actions follow at indices 1 to count. For
            // example, a count of 3 reads arguments 1, 2 and 3, and a count of 0 runs nothing.
            for (int i = 1; i < count + 1; i++)
            {
                var actionEvaluate = await ExtractEvaluate<ActionEvaluate>(args, i, triggerContext);
                await actionEvaluate.Execute(triggerContext);
            }
        }

        public override string GetTypeName()
        {
            return "RunActions";
        }
    }
}
