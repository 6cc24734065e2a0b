/*
 * Reference-counts triggers across listeners. allTriggers lists each distinct trigger once,
 * allTriggersByUses counts how many listener registrations use it, and triggersByListeners records
 * which triggers each listener holds. AddListener raises a trigger's count and records it for the
 * listener. RemoveAllListenerTrackers lowers the count of each of the listener's triggers and
 * drops a trigger from allTriggers once its count reaches zero.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.NewMessenger
{
    public class MessengerNew
    {
        static List<Trigger> allTriggers = new List<Trigger>();
        static Dictionary<Trigger, int> allTriggersByUses = new Dictionary<Trigger, int>();

        static Dictionary<object, List<Trigger>> triggersByListeners =
            new Dictionary<object, List<Trigger>>();

        internal static void AddListener(object listener, Trigger trigger)
        {
            // TryAdd succeeds only for a trigger not yet counted, so that trigger joins
            // allTriggers once with count 1; later registrations only increment the count.
            if (allTriggersByUses.TryAdd(trigger, 1))
            {
                allTriggers.Add(trigger);
            }
            else
            {
                allTriggersByUses[trigger]++;
            }

            AddTrackerForListener(listener, trigger);
        }

        static void StopTrackingTrigger(object listener, Trigger trigger)
        {
            // An untracked trigger leaves uses at 0; this is logged and nothing changes.
            allTriggersByUses.TryGetValue(trigger, out var uses);
            if (uses == 0)
            {
                DLogger.Error($"Tried to stop tracking a trigger we were not tracking: \"{trigger.guid}\"");
                return;
            }
            
            // The last use removes the trigger from both collections rather than keeping a zero
            // count.
            if (uses == 1)
            {
                allTriggers.Remove(trigger);
                allTriggersByUses.Remove(trigger);
            }
            else
            {
                allTriggersByUses[trigger]--;
            }
            
            RemoveTrackerFromListener(listener, trigger);
        }

        internal static void RemoveAllListenerTrackers(object listener)
        {
            if (!triggersByListeners.TryGetValue(listener, out var triggers))
                return;
            
            // Iterates a copy because StopTrackingTrigger removes items from this same list, which
            // would otherwise throw during enumeration.
            foreach (var trigger in triggers.ToList())
            {
                StopTrackingTrigger(listener, trigger);
            }
        }

        static void AddTrackerForListener(object listener, Trigger trigger)
        {
            if (triggersByListeners.TryGetValue(listener, out var triggers))
            {
                if (triggers.Contains(trigger))
                {
                    DLogger.Error($"Adding the same trigger for the same listener more than once: {trigger}");
                    return;
                }
                
                triggers.Add(trigger);
            }
            else
            {
                triggers = new List<Trigger>();
                triggers.Add(trigger);
                triggersByListeners[listener] = triggers;
            }
        }
        
        static void RemoveTrackerFromListener(object listener, Trigger trigger)
        {
            if (triggersByListeners.TryGetValue(listener, out var triggers))
            {
                if (!triggers.Contains(trigger))
                {
                    DLogger.Error($"Listener does not have trigger we tried to remove: {trigger}");
                }
                else
                {
                    triggers.Remove(trigger);
                }

                // An emptied listener entry is dropped so the map keeps no empty lists; the next
                // AddListener for that listener creates a new list.
                if (triggers.Count == 0)
                {
                    triggersByListeners.Remove(listener);
                }
            }
            else
            {
                DLogger.Error($"Listener does not have any associated triggers. We tried to remove: {trigger}");
            }
        }
    }
}
