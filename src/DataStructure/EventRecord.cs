using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Used for interacting with events. The following assumptions can be made about events:
    /// - Data trackable, replayable, etc.
    /// - Contains a method of pairing these from the UX to some other service
    /// - Paired records can be given for the UX to do. Allows for grouping of events (for example, position change and rotation change).
    /// </summary>
    public abstract class EventRecord
    {
        public List<EventRecord> pairedRecords = new List<EventRecord>();
        
        /// <summary>
        /// A developer designated tag for easily finding connected events.
        /// </summary>
        public string tag;

        public virtual async Task Dispatch() {
            
        }
        
        public virtual async Task DispatchUX() {
            
        }

        public void Tie(EventRecord record) {
            pairedRecords.Add(record);
        }

        public async Task DispatchPairedUX() {
            foreach (var pair in pairedRecords) {
                await pair.DispatchUX();
            }
        }

        /// <summary>
        /// UX dispatches are started without awaiting, so they may overlap and their exceptions are
        /// not observed here.
        /// </summary>
        public void DispatchPairedUXImmediately() {
            foreach (var pair in pairedRecords) {
                var x = pair.DispatchUX();
            }
        }

        /// <summary>
        /// This is an exact type match, so subclasses of the given type return false unless
        /// overridden.
        /// </summary>
        public virtual bool IsOfType(Type type) {
            return this.GetType() == type;
        }
    }
}
