/*
 * Base type for events, together with the dispatch routine that notifies the triggers connected to
 * an event. Dispatch runs in two phases. First every connected trigger is checked, using its own
 * clone of the event context. Only after that are the matching triggers run. Triggers flagged to
 * ignore sequencing are started without being awaited, while the others run one after another in
 * the order they were connected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Defiance;
using Newtonsoft.Json;

namespace Archmage.DataStructure
{
    public abstract class EventBase : VECASpecific<EventContract>{
        /// <summary>
        /// These triggers are the ones checked each time DispatchEvent is called on this event.
        /// </summary>
        public List<Trigger> connectedTriggers = new List<Trigger>();

        /// <summary>
        /// Event contexts have no parent here; DispatchEvent later sets the parent on a clone for
        /// each trigger.
        /// </summary>
        protected static Context CreateEventContext(string eventContextCreator) {
            return new Context(null, eventContextCreator);
        }
        
        /// <summary>
        /// By default any arguments are accepted; subclasses override this to filter.
        /// </summary>
        public virtual async Task<bool> AreRequirementsMet(List<Evaluate> args, Context eventContext) { return true; }
    }

    public static class EventBaseExtensions
    {
        /// <summary>
        /// Calls all triggers currently connected to this EventBase based on the optionally given args and context.
        /// </summary>
        /// <param name="sourceContext"></param>
        /// <param name="eventContext"></param>
        /// <returns></returns>
        public static async Task DispatchEvent(this EventBase instance, Context sourceContext, Context eventContext) {
            // This stopwatch always runs, but its time is reported only when profiling is enabled.
            Stopwatch stopwatchTrigger = Stopwatch.StartNew();
            
            var triggersToExecute = new List<TriggerToExecute>();
            var triggersToExecuteImmediately = new List<TriggerToExecute>();
        
            Stopwatch stopwatchEventMatch = null;
            Stopwatch stopwatchConditionsCheck = null;
            if (Settings.IsPerformanceProfilingEnabled) {
                stopwatchEventMatch = new Stopwatch();
                stopwatchConditionsCheck = new Stopwatch();
            }

            foreach (var trigger in instance.connectedTriggers) {
                // Each trigger gets its own clone whose parent is that trigger's owner context, so
                // setting the parent for one trigger leaves the shared event context and the other
                // triggers untouched.
                var eventContextClone = eventContext.Clone();
                eventContextClone.parentContext = trigger.ownerContext;
            
                if (Settings.IsPerformanceProfilingEnabled) {
                    stopwatchEventMatch.Reset();
                    stopwatchEventMatch.Start();
                }
            
                // Check if the trigger still listens to this event.

                var isListenedTo = await trigger.AreEventRequirementsMet(instance, sourceContext, eventContextClone).DLogMultithreadedExceptions();
                
                if (Settings.IsPerformanceProfilingEnabled) {
                    stopwatchEventMatch.Stop();
                    $"VECA3: Trigger \"{instance.GetTypeName()}\" Event Matching ({stopwatchEventMatch.ElapsedMilliseconds}ms)".Log();
                }
                
                // Conditions are evaluated only after the event match passes, so a trigger that
                // does not listen to this event never has its conditions run.
                if (isListenedTo) {
                    if (Settings.IsPerformanceProfilingEnabled) {
                        stopwatchConditionsCheck.Reset();
                        stopwatchConditionsCheck.Start();
                    }
                    var areConditionsMet = await trigger.AreConditionsMet(eventContextClone).DLogMultithreadedExceptions();
                    
                    if (Settings.IsPerformanceProfilingEnabled) {
                        stopwatchConditionsCheck.Stop();
                        $"VECA4: Trigger \"{instance.GetTypeName()}\" Conditions Check ({stopwatchConditionsCheck.ElapsedMilliseconds}ms)".Log();
                    }
                    
                    if (areConditionsMet) {
                        // The trigger runs in a new context whose parent is the per-trigger clone.
                        var triggerContext = new Context(eventContextClone, "Trigger");
                    
                        var triggerToExecute = new TriggerToExecute(trigger, triggerContext);
                        // Execution is deferred until every trigger has been checked, so no
                        // trigger runs while later triggers are still being matched.
                        if (trigger.ignoreSequencing) {
                            triggersToExecuteImmediately.Add(triggerToExecute);
                        }
                        else {
                            triggersToExecute.Add(triggerToExecute);
                        }
                    }
                }
            }

            // Executes any triggers that are flagged as ignore sequencing all at once, not awaiting.
            foreach (var triggerToExecuteImmediately in triggersToExecuteImmediately) {
                // These executions are started but not awaited, so they can overlap with each
                // other and with the sequenced triggers that follow.
                triggerToExecuteImmediately.Execute().DLogMultithreadedExceptions();
            }

            // Execute the rest of the triggers in sequence. 
            foreach (var triggerToExecute in triggersToExecute) {
                // Each sequenced trigger is awaited before the next one starts.
                await triggerToExecute.Execute().DLogMultithreadedExceptions();
            }

            if (Settings.IsPerformanceProfilingEnabled) {
                stopwatchTrigger.Stop();
                $"VECA1: Trigger \"{instance.GetTypeName()}\" ({stopwatchTrigger.ElapsedMilliseconds}ms)".Log();
            }
        }
    }
}
