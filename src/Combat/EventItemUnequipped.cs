/*
 * Raises the item-unequipped event. The constructor stores itself as the shared instance and sets
 * the contract text, and Dispatch puts the item in a fresh event context and dispatches it from
 * the item's owner context.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat
{
    public class EventItemUnequipped : EventBase
    {
        /// <summary>
        /// Dispatch needs this set by a constructor call first.
        /// </summary>
        static EventItemUnequipped instance = null;
        public EventItemUnequipped()
        {
            instance = this;
            contract.label = "On Item Unequipped";
            contract.description = "Occurs when an item is unequipped from the player.";
        }

        public static async Task Dispatch(Item item)
        {
            var sourceContext = item.ownerContext;
            var eventContext = CreateEventContext("EventItemUnequipped");
            await eventContext.Set<ValueFunctionTargetItem>(item);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "ItemUnequipped";
        }
    }
}
