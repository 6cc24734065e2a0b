/*
 * Holds the loaded simulation events and hands out those of a requested type that report
 * themselves applicable to a given entity.
 */
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class EventPool
    {
        public List<T> GetEvents<T>(ISimulatable entity) where T : SimEvent
        {
            return eventPool.OfType<T>().Where(x => x.IsApplicable(entity)).ToList();
        }

        public List<SimEvent> eventPool = new List<SimEvent>();

        public void LoadIn(List<SimEvent> events)
        {
            eventPool.AddRange(events);
        }
    }
}
