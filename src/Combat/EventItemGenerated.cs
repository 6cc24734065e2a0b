/*
 * Raises the item-generated event through one shared instance. The constructor stores itself as
 * that instance and fills in the contract label and description. Dispatch then sends a new event
 * context holding the item as its target item.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat
{
    public class EventItemGenerated : EventBase
    {
        /// <summary>
        /// Set by the constructor, and Dispatch dereferences it, so a dispatch before any instance
        /// is built throws a null reference.
        /// </summary>
        static EventItemGenerated instance = null;
        public EventItemGenerated()
        {
            instance = this;
            contract.label = "On Item Generated";
            contract.description = "Occurs when an item is generated as loot or as an item at a merchant. For the time being only equipable items trigger this.";
        }

        public static async Task Dispatch(Item item)
        {
            var sourceContext = item.ownerContext;
            var eventContext = CreateEventContext("EventItemGenerated");
            await eventContext.Set<ValueFunctionTargetItem>(item);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnItemGenerated";
        }
    }
}
