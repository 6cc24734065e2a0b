/*
 * Raises the item-used-on-spot event. The constructor registers the shared instance and contract
 * text, and Dispatch builds an event context with the item, caster and chosen grid spot as
 * targets, then dispatches it from the item's owner context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EventItemUsedOnSpot : EventBase
    {
        /// <summary>
        /// Stays null until the constructor runs, and Dispatch depends on it.
        /// </summary>
        static EventItemUsedOnSpot instance = null;
        public EventItemUsedOnSpot()
        {
            instance = this;
            contract.label = "On Item Used On Spot";
            contract.description = "Occurs when an item is used on a spot on the battlefield.";
        }

        public static async Task Dispatch(Item item, BattleObject caster, GridSpot battleSpot)
        {
            var sourceContext = item.GetOwnerContext();
            var eventContext = CreateEventContext("EventItemUsedOnSpot");
            await eventContext.Set<ValueFunctionTargetItem>(item);
            await eventContext.Set<ValueFunctionTargetCaster>(caster);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "ItemUsedOnSpot";
        }
    }
}
