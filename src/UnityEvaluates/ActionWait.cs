/*
 * Scripted action that pauses the running sequence for a number of milliseconds measured in game
 * time, so slowing or pausing time stretches the wait.
 */
using Archmage.DataStructure;
using Archmage.UI;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.UnityEvaluates
{
    public class ActionWait : ActionBase
    {
        public ActionWait()
        {
            contract.label = "Wait";
            contract.AddText("Wait for ");
            contract.AddRequirement<int>("X", 0);
            contract.AddText(" ms. Affected by the game's time scale.");
        }

        public override string GetTypeName() => "Wait";

        public async override Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // The inner await resolves the integer argument. The outer await waits on the
            // time-scaled delay built from that value.
            await (await Extract(args, 0, triggerContext, 0)).AwaitTimescaledMilliseconds();
        }
    }
}
