/*
 * Raises the mechanical took-damage event. The constructor registers the shared instance and
 * contract text, and Dispatch fills a new event context with the damaged object, the damage and
 * its source, then dispatches it from the damaged object's owner context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EventTookDamage : EventBase
    {
        static EventTookDamage instance = null;
        public EventTookDamage()
        {
            instance = this;
            contract.label = "On Battle Object Took Damage (Mechanic)";
            contract.description = "Occurs whenever a battle object takes damage.";
        }

        public static async Task Dispatch(BattleObject battleObject, Damage damage)
        {
            var sourceContext = battleObject.GetOwnerContext();
            var eventContext = CreateEventContext("EventTookDamage");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetDamage>(damage);
            // Unlike EventTookDamageUX, this event also exposes the damage source to handlers.
            await eventContext.Set<ValueFunctionTargetDamageSource>(damage.source);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnTookDamage";
        }
    }
}
