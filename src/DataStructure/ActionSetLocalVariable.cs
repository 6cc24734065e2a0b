/*
 * Writes a named local variable into a context, which defaults to the context the step runs in.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionSetLocalVariable : ActionBase
    {
        public ActionSetLocalVariable()
        {
            contract.label = "Set Local Variable";
            contract.AddText("Set local variable ");
            contract.AddRequirement<string>("Variable");
            contract.AddText(" to ");
            contract.AddRequirement<object>("Value", 0);
            contract.AddText(" in ");
            // The context requirement is marked as supporting a default, and Execute passes
            // triggerContext as the fallback when extracting it.
            contract.AddRequirement<Context>("Context", 0, -1, true);
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var key = await this.Extract<string>(args, 0, triggerContext);
            var value = await this.Extract<object>(args, 1, triggerContext);
            var context = await this.Extract<Context>(args, 2, triggerContext, triggerContext);

            // Writes only to that context, shadowing any same-named variable in its parents rather
            // than changing it; UpdateLocalVariable does the opposite.
            await context.SetLocalVariable(key, value);
        }

        public override string GetTypeName()
        {
            return "SetLocalVariable";
        }
    }
}
