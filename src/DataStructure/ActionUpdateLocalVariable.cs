/*
 * Overwrites an existing local variable wherever it sits in the context hierarchy, starting from a
 * context that defaults to the one the step runs in.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionUpdateLocalVariable : ActionBase
    {
        public ActionUpdateLocalVariable()
        {
            contract.label = "Update Local Variable";
            contract.AddText("Update local variable ");
            contract.AddRequirement<string>("Variable");
            contract.AddText(" to ");
            contract.AddRequirement<object>("Value", 0);
            contract.AddText(" in ");
            contract.AddRequirement<Context>("Context", 0, -1, true);
            contract.AddText(
                " or its hierarchy, wherever it can be found. If the variable doesn't exist yet, throw an error.");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var key = await this.Extract<string>(args, 0, triggerContext);
            var value = await this.Extract<object>(args, 1, triggerContext);
            var context = await this.Extract<Context>(args, 2, triggerContext, triggerContext);

            // TryUpdateLocalVariable changes the nearest context holding the key and throws when
            // none does. It therefore never returns false, and the result needs no check.
            await context.TryUpdateLocalVariable(key, value);
        }

        public override string GetTypeName()
        {
            return "UpdateLocalVariable";
        }
    }
}
