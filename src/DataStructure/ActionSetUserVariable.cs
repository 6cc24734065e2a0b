/*
 * Assigns a value to a user variable in a context, which defaults to the context the step runs in.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionSetUserVariable : ActionBase
    {
        public ActionSetUserVariable()
        {
            contract.label = "Set User Variable in Context";
            contract.AddText("Set ");
            contract.AddRequirement<UserVariable>("Variable");
            contract.AddText(" to ");
            contract.AddRequirement<object>("Value", 0);
            contract.AddText(" in ");
            contract.AddRequirement<Context>("Context", 0, -1, true);
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // ExtractEvaluate returns the EvaluateUserVariable itself rather than its value, so
            // the variable's identity becomes the key.
            EvaluateUserVariable variable = await this.ExtractEvaluate<EvaluateUserVariable>(args, 0, triggerContext);
            var value = await this.Extract<object>(args, 1, triggerContext);
            var context = await this.Extract<Context>(args, 2, triggerContext, triggerContext);

            await context.SetUserVariable(variable.userVariable, value);
        }

        public override string GetTypeName()
        {
            // This name, not the class name, is the registry key and what serialized steps store
            // under "action".
            return "SetUserVariableToAnyValue";
        }
    }
}
