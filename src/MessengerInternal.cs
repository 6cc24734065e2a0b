using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// The listener table behind Messenger. Each event holds one delegate combining all its
    /// listeners, so every listener of an event must have the same delegate type.
    /// </summary>
    public static class MessengerInternal
    {
        public static readonly Dictionary<Events, Delegate> eventTable = new Dictionary<Events, Delegate>();

        public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

        /// <summary>
        /// Throws if the event already has listeners of another delegate type.
        /// </summary>
        public static void AddListener(Events eventType, Delegate listener)
        {
            eventTable.TryGetValue(eventType, out Delegate existing);
            if (existing != null && existing.GetType() != listener.GetType())
            {
                throw new ArgumentException($"Listener of type {listener.GetType()} added to {eventType}, whose listeners are of type {existing.GetType()}.");
            }
            eventTable[eventType] = Delegate.Combine(existing, listener);
        }

        /// <summary>
        /// Removing a listener the event does not have does nothing; once the last one is removed
        /// the event leaves the table.
        /// </summary>
        public static void RemoveListener(Events eventType, Delegate listener)
        {
            if (!eventTable.TryGetValue(eventType, out Delegate existing))
            {
                return;
            }
            if (existing.GetType() != listener.GetType())
            {
                throw new ArgumentException($"Listener of type {listener.GetType()} removed from {eventType}, whose listeners are of type {existing.GetType()}.");
            }

            Delegate remaining = Delegate.Remove(existing, listener);
            if (remaining == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = remaining;
            }
        }

        /// <summary>
        /// With REQUIRE_LISTENER, logs an error when the event has no listener; the broadcast
        /// itself goes on.
        /// </summary>
        public static void OnBroadcasting(Events eventType, MessengerMode mode)
        {
            if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
            {
                DLogger.Error($"Broadcasting {eventType}, which requires a listener, but it has none.", ProcessTag.General);
            }
        }

        /// <summary>
        /// The event's listeners in the order they were added, or null when it has none. Listeners
        /// of another delegate type than T are not returned: that mismatch is logged and null is
        /// returned.
        /// </summary>
        public static T[] GetInvocationList<T>(Events eventType) where T : Delegate
        {
            if (!eventTable.TryGetValue(eventType, out Delegate listeners))
            {
                return null;
            }
            if (!(listeners is T))
            {
                DLogger.Error($"Broadcasting {eventType} as {typeof(T)}, but its listeners are of type {listeners.GetType()}.", ProcessTag.General);
                return null;
            }
            return listeners.GetInvocationList().Cast<T>().ToArray();
        }

        public static void LogListeners()
        {
            StringBuilder builder = new StringBuilder("Messenger listeners:");
            foreach (KeyValuePair<Events, Delegate> entry in eventTable)
            {
                builder.Append($"\n{entry.Key} ({entry.Value.GetType()}):");
                foreach (Delegate listener in entry.Value.GetInvocationList())
                {
                    builder.Append($" {listener.Method.DeclaringType.Name}.{listener.Method.Name}");
                }
            }
            DLogger.Log(builder.ToString(), ProcessTag.General);
        }
    }
}
