namespace Archmage.DataStructure
{
    public static partial class EventManager
    {
        /// <summary>
        /// Unlike actions and value functions, events have no alias registry, so an alias name
        /// finds no event and null is returned.
        /// </summary>
        public static EventBase GetEventAlias(string id) {
            return null;
        }

        /// <summary>
        /// The registered instance of exactly type T; null when T was never registered.
        /// </summary>
        public static EventBase GetEvent<T>() where T : EventBase {
            return availableEvents.Find(e => e.GetType() == typeof(T));
        }
    }
}
