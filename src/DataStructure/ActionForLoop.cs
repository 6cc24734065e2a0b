/*
 * Runs one nested ActionEvaluate a counted number of times inside a child context named "loop",
 * publishing the zero-based pass number as the loop index.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionForLoop : ActionBase
    {
        public ActionForLoop()
        {
            contract.label = "For Loop";
            contract.description = "Run over an evaluate multiple times.";
            contract.AddText("Run over ");
            contract.AddRequirement<int>("X");
            contract.AddText(" times");
            contract.AddRequirement<ActionEvaluate>("Evaluate");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            int length = await Extract<int>(args, 0, triggerContext);
            var evaluate = await ExtractEvaluate<ActionEvaluate>(args, 1, triggerContext);

            Context loopContext = triggerContext.CreateChildContext("loop");
            // A count of 3 runs passes 0, 1 and 2, and zero or a negative count runs nothing. No
            // loop item is set, so a lookup for it finds whatever an enclosing context holds.
            for (int i = 0; i < length; i++)
            {
                await loopContext.Set<ValueFunctionTargetLoopIndex>(i);
                await evaluate.Execute(loopContext);
            }
        }

        public override string GetTypeName()
        {
            return "ForLoop";
        }
    }
}
