/*
 * Keeps a room's display slots in step with a display container that holds the items shown there.
 * Setup creates the container once, binds it to the room with one entry per child
 * TowerDisplaySlot, then draws each slot's icon and tooltip and hooks its click and selection
 * events. Clicking a filled slot moves its item back to the player, and clicking an empty one
 * opens that slot's picker. A picked item is moved out of its inventory into the container. After
 * each move, the stored items' prestige, legacy and gold value are summed into the room's
 * integers, and subclasses can add per-item bonuses.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Defiance;
using JetBrains.Annotations;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperOwnedWithInventory : ChunkHelperOwned
    {
        [GetByTag("Icon Holder")]
        public GameObject iconHolder;
        
        /// <summary>
        /// Kept across setups, so a later setup rebinds the existing container instead of making a
        /// new one.
        /// </summary>
        protected DisplayContainer displayContainer;
        /// <summary>
        /// Slots are matched to container indices by their own index field, not by list position,
        /// so the order GetComponentsInChildren returns does not matter.
        /// </summary>
        protected List<TowerDisplaySlot> displaySlots;

        protected override void SetupInternal()
        {
            if (displayContainer == null)
            {
                displayContainer = DisplayContainer.Create();
            }
            
            displaySlots = GetComponentsInChildren<TowerDisplaySlot>().ToList();

            // The container is asked for displaySlots.Count entries, but it can report a different
            // count when it reuses a stored inventory, so the loop below uses the container's own
            // count.
            displayContainer.SetUpDisplayContainers(Room, displaySlots.Count);

            var displayCount = displayContainer.GetMaxDisplayContainers();
            for (int i = 0; i < displayCount; i++)
            {
                var item = displayContainer.GetItemFromDisplayIndex(i);
                
                // An index with no matching slot is skipped, but any item stored there stays in
                // the container and still counts in UpdateLegacyStats.
                var displaySlot = displaySlots.FirstOrDefault(x => x.index == i);
                
                if (displaySlot == null)
                    continue;
                
                
                displaySlot.icon.sprite = GetIconForDisplaySlot(displaySlot, item);
                displaySlot.UpdateTooltip(item?.GetDescription() ?? String.Empty);
                // Handlers are removed before being added on every setup, so a second setup on
                // the same slots keeps a single handler each.
                displaySlot.OnClick -= DisplaySlotSelected;
                displaySlot.OnItemSelected -= ItemSelectedForDisplay;
                displaySlot.OnClick += DisplaySlotSelected;
                displaySlot.OnItemSelected += ItemSelectedForDisplay;
            }
        }
        
        /// <summary>
        /// A null item gives the slot type's default placeholder. Otherwise the item's icon name is
        /// resolved through SpriteCache.
        /// </summary>
        private Sprite GetIconForDisplaySlot(TowerDisplaySlot displaySlot, Item item)
        {
            if (item == null)
            {
                return displaySlot.GetDefaultIcon();
            }
            else
            {
                return SpriteCache.GetIcon(item.GetIcon());
            }
        }

        /// <summary>
        /// Hands the stored items back through the container; the ?. covers a teardown that runs
        /// before any setup.
        /// </summary>
        public override void TearDown()
        {
            displayContainer?.ClearDisplayContainers(Room);
        }

        public override void OnChangeMode(MageTower tower, MageTowerMode mode)
        {
            iconHolder.SetActive(mode == MageTowerMode.PlayMode);
        }

        /// <summary>
        /// Clicking an empty index opens the slot's picker, whose choice comes back through
        /// ItemSelectedForDisplay. Clicking a filled index takes the item out and resets the slot
        /// to its placeholder. The item then returns to the player: creatures rejoin the player's
        /// creatures and all other items go into the player's inventory.
        /// </summary>
        private void DisplaySlotSelected(int index)
        {
            var foundSlot = displaySlots.FirstOrDefault(x => x.index == index);
            if (foundSlot == null)
            {
                return;
            }
            
            Item itemToDisplay = displayContainer.GetItemFromDisplayIndex(index);
            
            // Pick Item To Display
            if (itemToDisplay == null)
            {
                foundSlot.PickItemToDisplay();
                return;
            }
            
            // Return Item to Inventory
            itemToDisplay = displayContainer.TakeItemFromDisplayIndex(index);
            
            foundSlot.icon.sprite = GetIconForDisplaySlot(foundSlot, null);
            foundSlot.UpdateTooltip(string.Empty);
            
            // Add Item to Inventory
            if (Game.Instance != null)
            {
                if (itemToDisplay is ItemCreature itemCreature)
                {
                    Game.Instance.player.AddCreature(itemCreature.creature);
                    Messenger<Inventory[]>.Broadcast(Events.UpdateInventory, new[]{itemCreature.creature.inventory});
                }
                else
                {
                    Game.Instance.player.inventory.Add(itemToDisplay, true);
                    InventorySystemWindow.ShowAllInventories();
                }
            }

            // Totals are recomputed after the item leaves, so the room's Prestige and Legacy fall
            // by that item's share.
            UpdateLegacyStats();
        }

        /// <summary>
        /// Runs when the picker returns an item for this index. With a Game instance, a creature is
        /// removed from the player and any other item from its inventory, and an update is
        /// broadcast for that source inventory. The item is then stored at the index, the totals
        /// are recomputed and the slot is redrawn.
        /// </summary>
        private void ItemSelectedForDisplay(int index, Item item)
        {
            // Remove from inventory
            if (Game.Instance != null)
            {
                var sourceInventories = new List<Inventory>();
                
                if (item is ItemCreature itemCreature)
                {
                    Game.Instance.player.RemoveCreature(itemCreature.creature);
                    sourceInventories.Add(itemCreature.creature.inventory);
                }
                else
                {
                    item.inventory.Remove(item);
                    sourceInventories.Add(item.inventory);
                }
                
                Messenger<Inventory[]>.Broadcast(Events.UpdateInventory, sourceInventories.ToArray());
            }
            
            // Add to Display container
            displayContainer.AddItemToDisplayIndex(index, item);
            
            UpdateLegacyStats();
            
            var foundSlot = displaySlots.FirstOrDefault(x => x.index == index);

            if (foundSlot != null)
            {
                foundSlot.icon.sprite = GetIconForDisplaySlot(foundSlot, item);
                foundSlot.UpdateTooltip(item.GetDescription());
            }
        }

        /// <summary>
        /// Rebuilds the totals from scratch over every container index rather than adjusting them,
        /// so repeated calls give the same values. Example: items with prestige 3 and 5 and no
        /// bonus set Prestige to 8.
        /// </summary>
        private void UpdateLegacyStats()
        {
            var displayCount = displayContainer.GetMaxDisplayContainers();
            var prestige = 0;
            var legacy = 0;
            var networth = 0;
            for (int i = 0; i < displayCount; i++)
            {
                var item = displayContainer.GetItemFromDisplayIndex(i);
                if (item != null)
                {
                    prestige += item.prestige + GetAdditionalPrestigeBonus(item);
                    legacy += item.legacy + GetAdditionalLegacyBonus(item);
                    networth += item.GetGoldValue();
                }
            }
            
            Room.SetInt("Prestige", prestige);
            Room.SetInt("Legacy", legacy);
            Room.SetInt("DisplaySlotsNetworth", networth);
        }
        
        /// <summary>
        /// The default adds nothing. Overrides return an extra amount for each item, which is added
        /// to the item's base value.
        /// </summary>
        protected virtual int GetAdditionalPrestigeBonus(Item item)
        {
            return 0;
        }
        
        protected virtual int GetAdditionalLegacyBonus(Item item)
        {
            return 0;
        }
    }
}
