/*
 * Raises the world-buff-cycle event: Dispatch puts the buff under ValueFunctionTargetWorldBuff in
 * a new event context. It dispatches that context from the buff's owner context through the static
 * instance the constructor sets.
 */
using Archmage.Combat;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class EventWorldBuffCycle : EventBase
    {
        /// <summary>
        /// Overwritten by each new instance; until one exists, Dispatch fails with
        /// NullReferenceException.
        /// </summary>
        static EventWorldBuffCycle instance;

        public EventWorldBuffCycle()
        {
            instance = this; // needed for static fxns

            contract.label = "On World Buff Cycle";
            contract.description = "Occurs when a world buff is processed.";
        }

        public static async Task Dispatch(Buff buff)
        {
            var sourceContext = buff.GetOwnerContext();
            var eventContext = CreateEventContext(nameof(EventWorldBuffCycle));
            await eventContext.Set<ValueFunctionTargetWorldBuff>(buff);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnWorldBuffCycle";
        }
    }
}
