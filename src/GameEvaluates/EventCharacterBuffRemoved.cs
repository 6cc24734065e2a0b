/*
 * Raises the buff-removed event for a character. Dispatch builds an event context tagged with the
 * event name and stores the buff and the character under the target world buff and target
 * character value functions. It then dispatches the event from the buff's owner context through
 * the static instance.
 */
using Archmage.Combat;
using Archmage.DataStructure;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class EventCharacterBuffRemoved : EventBase
    {
        private static EventCharacterBuffRemoved instance;
        
        public EventCharacterBuffRemoved()
        {
            // Dispatch is static but works through this stored instance, so an instance must be
            // constructed before the first Dispatch. If several are constructed, the latest one is
            // used.
            instance = this;
            
            contract.label = "On World Buff Removed";
            contract.description = "Occurs when a world buff is removed from something.";
        }

        public static async Task Dispatch(Character character, Buff buff)
        {
            var sourceContext = buff.GetOwnerContext();
            var eventContext = CreateEventContext("EventCharacterBuffRemoved");

            await eventContext.Set<ValueFunctionTargetWorldBuff>(buff);
            await eventContext.Set<ValueFunctionTargetCharacter>(character);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "CharacterBuffRemoved";
        }
    }
}
