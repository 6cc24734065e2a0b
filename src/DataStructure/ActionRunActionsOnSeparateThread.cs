/*
 * Starts a counted series of nested actions as one background task in a child context named
 * "threadContext". That task is recorded in the thread list of the calling context instead of
 * being awaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionRunActionsOnSeparateThread : ActionBase
    {
        public ActionRunActionsOnSeparateThread()
        {
            contract.label = "Runs a Series of Actions On a Separate Thread";
            contract.AddText("Run ");
            contract.AddRequirement<int>("Int");
            contract.AddText(" actions on a separate thread: ");
            contract.AddRequirement<ActionEvaluate>("Action Evaluate");
            contract.AddText(",");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            int count = await Extract<int>(args, 0, triggerContext);
            var actionEvaluates = new List<ActionEvaluate>();
            // Every evaluate is extracted before the task starts, from indices 1 to count as in
            // the synchronous version.
            for (int i = 1; i < count + 1; i++)
            {
                var actionEvaluate = await ExtractEvaluate<ActionEvaluate>(args, i, triggerContext);

                actionEvaluates.Add(actionEvaluate);
            }

            var threadContext = triggerContext.CreateChildContext("threadContext");

            // Not awaited: Run proceeds synchronously until its first incomplete await, then
            // Execute continues while the actions go on in the background.
            var task = Run(actionEvaluates, threadContext);
            // Get may find the list on a parent; the same list object is then extended and also
            // stored on this context.
            var threadList = await triggerContext.Get<ValueFunctionTargetContextThreads, List<Task>>();
            threadList ??= new List<Task>();
            threadList.Add(task);
            await triggerContext.Set<ValueFunctionTargetContextThreads>(threadList);
        }

        private async Task Run(List<ActionEvaluate> actionEvaluates, Context threadContext)
        {
            foreach (var a in actionEvaluates)
            {
                await a.Execute(threadContext);
            }
        }

        public override string GetTypeName()
        {
            return "RunActionsOnSeparateThread";
        }
    }
}
