/*
 * Implements the display store over a game Inventory, with one slot per display index. The
 * inventory's id is saved in the room's ItemInventoryId, so a later setup finds the same inventory
 * instead of making a new one. Clearing removes the inventory and, when the player is at a tower,
 * hands its items back to the player.
 */
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class DisplayContainerInventory : DisplayContainer
    {
        private Inventory inv;

        public override void SetUpDisplayContainers(TowerRoom room, int displaySlotCount)
        {
            // A negative id means no inventory was saved. If a stored id no longer resolves, a new
            // inventory is created and its id replaces the old one.
            if (room.GetInt("ItemInventoryId") >= 0)
            {
                inv = Inventories.GetInventoryById(room.GetInt("ItemInventoryId"));
            }
            
            if (inv != null)
            {
                return;
            }
            
            // displaySlotCount sizes the inventory only when it is created; a reused inventory
            // keeps its own slot count.
            inv = Inventories.CreateNewInventory("unknown", displaySlotCount, 1);
            room.SetInt("ItemInventoryId", inv.inventoryId);
        }

        public override int GetMaxDisplayContainers()
        {
            return inv.NumberOfSlots;
        }

        public override Item GetItemFromDisplayIndex(int index)
        {
            return inv.inventorySlots[index]?.ItemStack?.FirstItem;
        }

        /// <summary>
        /// Reads the item before removing one from the slot, so the caller gets the item that was
        /// there.
        /// </summary>
        public override Item TakeItemFromDisplayIndex(int index)
        {
            var itemToTake = inv.inventorySlots[index].ItemStack.FirstItem;
            inv.inventorySlots[index].RemoveItemFromSlot(1);
            return itemToTake;
        }

        public override void AddItemToDisplayIndex(int index, Item item)
        {
            inv.inventorySlots[index].AddItemToSlot(item);
        }

        public override void ClearDisplayContainers(TowerRoom room)
        {
            if (room.GetInt("ItemInventoryId") >= 0)
            {
                Inventories.RemoveInventory(inv);
               
                if(Game.Instance == null)
                    return;

                if (MageTowers.GetMageTower(Game.Instance.player.currentLocation) == null)
                    return;

                // Creatures go back to the player's creatures, and everything else goes into the
                // player's inventory.
                foreach (var item in inv.TakeAllItems())
                {
                    if (item is ItemCreature itemCreature)
                    {
                        if (Game.Instance != null)
                        {
                            Game.Instance.player.AddCreature(itemCreature.creature);
                        }
                    }
                    else
                    {
                        Game.Instance.player.inventory.Add(item, true);
                    }
                }
            }
        }
    }
}
