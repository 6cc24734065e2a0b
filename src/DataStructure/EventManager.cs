/*
 * Static registry of event instances, one per type name, keeping both a list and a lookup by name.
 */
using System.Collections.Generic;

namespace Archmage.DataStructure
{
    public static partial class EventManager
    {
        private static List<EventBase> availableEvents = new List<EventBase>();
        private static Dictionary<string, EventBase> availableEventsById = new Dictionary<string, EventBase>();
        
        /// <summary>
        /// Registering a second event with the same type name replaces the first in both
        /// collections. For example, registering the same type twice leaves a single entry.
        /// </summary>
        public static void Register<T>() where T : EventBase, new() {
            var @event = new T();

            string type = @event.GetTypeName();
            
            availableEventsById.TryGetValue(type, out var eventExisting);
            
            if (eventExisting != null) {
                availableEvents.Remove(eventExisting);
            }

            availableEvents.Add(@event);
            availableEventsById[type] = @event;
        }

        /// <summary>
        /// Returns null for an unknown id rather than throwing.
        /// </summary>
        public static EventBase GetEvent(string id) {
            availableEventsById.TryGetValue(id, out var eventBase);
            
            return eventBase;
        }

        public static void Dispose() {
            availableEvents.Clear();
            availableEventsById.Clear();
        }

        public static List<EventBase> GetAllEvents() {
            // A copy is returned, so callers can iterate it while the registry changes.
            return new List<EventBase>(availableEvents);
        }
    }
}
