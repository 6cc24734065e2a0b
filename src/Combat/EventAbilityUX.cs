/*
 * Raises the aesthetic side of the ability event through the static instance, which the latest
 * constructor sets. Unlike the mechanic event, it sets only the target and the caster. It names
 * its event context "EventAbility" instead of after its own class.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventAbilityUX : EventBase
    {
        static EventAbilityUX instance;

        public EventAbilityUX()
        {
            // Dispatch calls through this field, so an instance has to be constructed before
            // anything dispatches.
            instance = this;
            contract.label = "On Ability Executed (Aesthetic)";
            contract.description = "Occurs when an enemy performs an ability.";
        }

        public static async Task Dispatch(EnemyAbility ability, BattleObject caster, BattleObject target)
        {
            var sourceContext = ability.GetOwnerContext();

            var eventContext = EventBase.CreateEventContext("EventAbility");
            await eventContext.Set<ValueFunctionTargetBattleObject>(target);
            await eventContext.Set<ValueFunctionTargetCaster>(caster);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnAbilityUX";
        }
    }
}
