/*
 * Pauses the running step for a number of milliseconds taken from its argument, using wall-clock
 * time.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ActionWaitRealtime : ActionBase
    {
        public ActionWaitRealtime()
        {
            contract.label = "Wait";
            contract.AddText("Wait for ");
            contract.AddRequirement<int>("X", 0);
            contract.AddText(" ms. Based on real world time.");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // Task.Delay returns at once for 0, waits forever for -1 and throws for any other
            // negative value.
            await Task.Delay(await Extract<int>(args, 0, triggerContext));
        }

        public override string GetTypeName()
        {
            return "WaitRealtime";
        }
    }
}
