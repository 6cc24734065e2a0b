/*
 * Raises the mechanic ability event. Dispatch takes its source context from the ability's owner
 * and fills a new event context with the target, caster, ability and the caster's current spot. It
 * then awaits DispatchEvent on the static instance, which is the most recently constructed
 * EventAbility.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventAbility : EventBase
    {
        static EventAbility instance;

        public EventAbility()
        {
            instance = this;
            contract.label = "On Ability Executed";
            contract.description = "Occurs when an enemy performs an ability.";
        }

        public static async Task Dispatch(EnemyAbility ability, BattleObject caster, BattleObject target)
        {
            var sourceContext = ability.GetOwnerContext();

            var eventContext = EventBase.CreateEventContext("EventAbility");
            await eventContext.Set<ValueFunctionTargetBattleObject>(target);
            await eventContext.Set<ValueFunctionTargetCaster>(caster);
            await eventContext.Set<ValueFunctionTargetAbility>(ability);
            // The spot is read from the caster's PositionComponent, so the caster must have one.
            await eventContext.Set<ValueFunctionTargetAbilitySpot>(caster.Get<PositionComponent>().currentSpot);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnAbility";
        }
    }
}
