/*
 * Sets a keyed value on an InstanceVariables object; all three come from the step's arguments in
 * the order instance, key, value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class ActionSetInstanceVariable : ActionBase
    {
        public ActionSetInstanceVariable()
        {
            contract.label = "Set an Instance Variable";
            contract.description = "Sets a variable value on an instance.";
            contract.AddText("On ");
            contract.AddRequirement<InstanceVariables>("Instance");
            contract.AddText(", set ");
            contract.AddRequirement<string>("Key");
            contract.AddText(" to ");
            contract.AddRequirement<object>("Value");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var instance = await this.Extract<InstanceVariables>(args, 0, triggerContext);
            var key = await this.Extract<string>(args, 1, triggerContext);
            // The value is extracted as object, so any type is accepted and passed on as is;
            // SetInstanceVariable decides what happens to an existing key.
            var value = await Extract<object>(args, 2, triggerContext);
            await instance.SetInstanceVariable(key, value);
        }

        public override string GetTypeName()
        {
            return "SetInstanceVariable";
        }
    }
}
