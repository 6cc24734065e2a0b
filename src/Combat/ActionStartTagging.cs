/*
 * Scriptable action that reads a tag string and hands it to the context's RecordTag.
 * ActionStopTagging's CloseTag is its counterpart.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class ActionStartTagging : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            var tag = await Extract<string>(args, 0, context);
            // The tag comes from argument 0. Per the contract text, it applies to the actions that
            // follow until tagging is stopped.
            await context.RecordTag(tag);
        }

        public ActionStartTagging()
        {
            contract.label = "Start Tagging";
            contract.description = "Starts adding the given tag to any subsequent actions.";
            contract.AddText("Start tagging actions with ");
            contract.AddRequirement<string>("Tag");
            contract.AddText(".");
        }

        public override string GetTypeName() => "StartTagging";
    }
    
    
}
