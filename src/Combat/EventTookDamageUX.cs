/*
 * Raises the aesthetic took-damage event, kept apart from EventTookDamage under its own type name.
 * The constructor registers the shared instance and contract text, and Dispatch sets the damaged
 * object and the damage in a fresh context and dispatches it from that object's owner context.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat
{
    public class EventTookDamageUX : EventBase
    {
        static EventTookDamageUX instance = null;
        public EventTookDamageUX()
        {
            instance = this;
            contract.label = "On Battle Object Took Damage (Aesthetic)";
            contract.description = "Occurs whenever a battle object takes damage.";
        }

        public static async Task Dispatch(BattleObject battleObject, Damage damage)
        {
            var sourceContext = battleObject.GetOwnerContext();
            var eventContext = CreateEventContext("EventTookDamageUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetDamage>(damage);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnTookDamageUX";
        }
    }
}
