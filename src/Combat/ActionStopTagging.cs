/*
 * Scriptable action with no arguments that calls CloseTag on the context, ending tagging begun by
 * ActionStartTagging.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class ActionStopTagging : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            await context.CloseTag();
        }

        /// <summary>
        /// The contract has no text or requirements, since Execute reads no arguments.
        /// </summary>
        public ActionStopTagging()
        {
            contract.label = "Stop Tagging";
            contract.description = "Turns off the auto-tagging for any subsequent events.";
        }

        public override string GetTypeName() => "StopTagging";
    }

}
