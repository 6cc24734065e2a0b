/*
 * Runs a fired trigger's actions one after another against the context captured when it fired, and
 * can time the whole run.
 */
using System.Threading.Tasks;
using Defiance;
using Debug = Defiance.DLogger;

namespace Archmage.DataStructure
{
    public class TriggerToExecute
    {
        public Trigger trigger;
        public Context triggerContext;

        public TriggerToExecute(Trigger trigger, Context context)
        {
            this.trigger = trigger;
            triggerContext = context;
        }

        // Meant to be fire and forget.
        public async Task Execute()
        {
            // The stopwatch measures wall time across every awaited action.
            System.Diagnostics.Stopwatch timer = null;
            if (Settings.IsPerformanceProfilingEnabled)
            {
                timer = new System.Diagnostics.Stopwatch();
                timer.Start();
            }

            int actionCount = trigger.actions.Count;
            for (int i = 0; i < actionCount; i++)
            {
                // Actions are awaited in order. Once the owner context is disposed, each remaining
                // action is skipped, including those after an action that disposed it.
                if (trigger.ownerContext.isDisposed)
                    continue;
                
                await trigger.actions[i].Execute(triggerContext)
                    .DLogMultithreadedExceptions();
            }
            
            if (Settings.IsPerformanceProfilingEnabled)
            {
                timer.Stop();
                Debug.Log($"VECA2: Trigger {trigger.guid} ({timer.ElapsedMilliseconds}ms)");
            }
        }

    }
}
