/*
 * Runs one nested ActionEvaluate once per element of a list, in enumeration order. Each element
 * and its zero-based index are published in a child context named "loop", which the nested action
 * receives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionForEachLoop : ActionBase
    {
        public ActionForEachLoop()
        {
            contract.label = "For Each Loop";
            contract.description = "Run an action foreach item in a list.";
            contract.AddText("For each item in ");
            contract.AddRequirement<IList>("List");
            contract.AddText(" run ");
            contract.AddRequirement<ActionEvaluate>("Action");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context context)
        {
            IList list = await Extract<IList>(args, 0, context);
            var action = await ExtractEvaluate<ActionEvaluate>(args, 1, context);
            int i = 0;

            // One child context serves every pass, so item and index are overwritten each time and
            // local variables the action sets there persist into later passes. For example, list
            // [a, b] gives (a, 0) then (b, 1), and an empty list runs nothing.
            Context loopContext = context.CreateChildContext("loop");

            foreach (var e in list)
            {
                await loopContext.Set<ValueFunctionTargetLoopItem>(e);
                await loopContext.Set<ValueFunctionTargetLoopIndex>(i);
                await action.Execute(loopContext);

                i++;
            }
        }

        public override string GetTypeName()
        {
            return "ForEach";
        }
    }
}
