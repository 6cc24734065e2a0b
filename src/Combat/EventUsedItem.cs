/*
 * Raises the general item-used event. The constructor registers the shared instance and contract
 * text, and Dispatch puts the item alone into a new event context and dispatches it from the
 * item's owner context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EventUsedItem : EventBase
    {
        static EventUsedItem instance = null;
        public EventUsedItem()
        {
            instance = this;
            contract.label = "Used Item";
            contract.description = "Occurs when an item is used in general.";
        }

        public static async Task Dispatch(Item item)
        {
            var sourceContext = item.ownerContext;
            var eventContext = CreateEventContext("EventUsedItem");
            await eventContext.Set<ValueFunctionTargetItem>(item);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "UsedItem";
        }
    }
}
