/*
 * Raises the world-buff-expire event: Dispatch puts the buff under ValueFunctionTargetWorldBuff in
 * a new event context. It dispatches that context from the buff's owner context through the static
 * instance the constructor sets.
 */
using Archmage.Combat;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class EventWorldBuffExpire : EventBase
    {
        static EventWorldBuffExpire instance;

        public EventWorldBuffExpire()
        {
            instance = this; // needed for static fxns

            contract.label = "On World Buff Expire";
            contract.description = "Occurs when a world buff expires.";
        }

        public static async Task Dispatch(Buff buff)
        {
            var sourceContext = buff.GetOwnerContext();
            var eventContext = CreateEventContext(nameof(EventWorldBuffExpire));
            // The cycle event uses the same key, so handlers of either event find the buff in the
            // same place.
            await eventContext.Set<ValueFunctionTargetWorldBuff>(buff);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnWorldBuffExpire";
        }
    }
}
