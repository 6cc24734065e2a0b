/*
 * Raises the service-used event: Dispatch puts the service and the client character into a new
 * event context. It dispatches that context from the service's owner context through the static
 * instance set by the constructor.
 */
using Archmage.DataStructure;
using Archmage.Services;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class EventServiceUsed : EventBase
    {
        static EventServiceUsed instance;

        public EventServiceUsed()
        {
            instance = this; // needed for static fxns

            contract.label = "On Service Used";
            contract.description = "Occurs when a service has been used by a character.";
        }

        public static async Task Dispatch(Service service, Character client)
        {
            var sourceContext = service.GetOwnerContext();
            var eventContext = CreateEventContext(nameof(EventServiceUsed));

            await eventContext.Set<ValueFunctionTargetService>(service);
            // The client goes under ValueFunctionTargetCharacter, the same key EventCharacterSlept
            // uses for its character.
            await eventContext.Set<ValueFunctionTargetCharacter>(client);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "ServiceUsed";
        }
    }
}
