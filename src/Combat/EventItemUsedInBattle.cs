/*
 * Raises the item-used-in-battle event. The constructor registers the shared instance and contract
 * text, and Dispatch fills a new event context with the item and the caster, then dispatches it
 * from the item's owner context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EventItemUsedInBattle : EventBase
    {
        static EventItemUsedInBattle instance = null;
        public EventItemUsedInBattle()
        {
            instance = this;
            contract.label = "On Item Used In Battle";
            contract.description = "Occurs when an item is used in a battle.";
        }

        public static async Task Dispatch(Item item, BattleObject caster)
        {
            var sourceContext = item.GetOwnerContext();
            var eventContext = CreateEventContext("EventSpellUsedInBattle");
            await eventContext.Set<ValueFunctionTargetItem>(item);
            // Both targets are set before dispatch, so handlers can read the item and the caster
            // alike.
            await eventContext.Set<ValueFunctionTargetCaster>(caster);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "ItemUsedInBattle";
        }
    }
}
