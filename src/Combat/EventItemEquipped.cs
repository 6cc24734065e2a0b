/*
 * Declares the item-equipped event: the constructor registers itself as the static instance and
 * sets its contract text, and Dispatch builds a fresh event context holding the item under
 * ValueFunctionTargetItem, then dispatches it from the item's ownerContext.
 */
using System;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
        public class EventItemEquipped : EventBase {

            static EventItemEquipped instance;

            public EventItemEquipped() {
                instance = this;
                contract.label = "Item Equipped";
                contract.description = "Occurs when an item is equipped on the player.";
            }

            /// <summary>
            /// Occurs when an item is equipped on the player.
            /// </summary>
            public static async Task Dispatch(Item item) {
                // Reads the ownerContext field, not GetOwnerContext().
                Context sourceContext = item.ownerContext;
                Context eventContext = EventBase.CreateEventContext("EventItemEquipped");
                await eventContext.Set<ValueFunctionTargetItem>(item);
                await instance.DispatchEvent(sourceContext, eventContext);
            }

            public override string GetTypeName() {
                return "ItemEquipped";
            }
        }
}
