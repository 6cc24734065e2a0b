/*
 * An item-picking window. Init gathers item stacks from the player's inventory, and optionally
 * from the current location's ground inventory and the player's creatures. It keeps the stacks
 * that pass an optional predicate and fills the panel with one slot each, plus empty slots up to
 * the inventory's slot count. Clicking a filled slot makes it the single highlighted selection.
 * Accept passes the selected item to the caller's callback, plays an optional sound and closes.
 * Cancel plays its own sound and closes. Closing clears the panel and the selection and resets the
 * initialized flag so the next Init rebuilds, then broadcasts an event for whoever hides the
 * window.
 */
using System;
using System.Collections.Generic;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class FilteredItemPicker : MonoBehaviour
    {
        /// <summary>
        /// Cloned for both filled and empty slots.
        /// </summary>
        public FilteredItemUI itemSlotPrefab;

        [GetByTag("Prompt Text")]
        public TMP_Text promptText;

        [GetByTag("Items Panel")]
        public GameObject itemsPanel;

        [GetByTag("Cancel Button")]
        public Button cancelButton;

        [GetByTag("Accept Button")]
        public Button acceptButton;

        private FilteredItemUI itemSelected;
        /// <summary>
        /// Makes Init ignore repeat calls while the window is open, so slots are not added twice.
        /// CloseWindow clears it.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// An empty string means no sound is broadcast.
        /// </summary>
        private string acceptClickedSFX;
        private string cancelClickedSFX;
        

        /// <summary>
        /// Holds only the latest caller's callback, replaced on each Init.
        /// </summary>
        private event System.Action<Item> itemPickedCallback;

        /// <summary>
        /// The buttons are wired once per component lifetime, not per Init, so reopening the window
        /// does not stack handlers.
        /// </summary>
        void Awake()
        {
            cancelButton.onClick.AddListener(HandleCancel);
            acceptButton.onClick.AddListener(HandleAccept);
        }


        public void Init(FilteredItemPickerData filterData)
        {
            if (initialized)
            {
                return;
            }

            // Null becomes an empty string so the handlers only need to compare against "".
            if(filterData.acceptClickedSFX != null)
            {
                this.acceptClickedSFX = filterData.acceptClickedSFX;
            }
            else
            {
                this.acceptClickedSFX = "";
            }

            if(filterData.cancelClickedSFX != null)
            {
                this.cancelClickedSFX = filterData.cancelClickedSFX;
            }
            else
            {
                this.cancelClickedSFX = "";
            }

            List<ItemAggregate> items= new List<ItemAggregate>();
            Inventory inventory = Game.Instance.player.inventory;
            // Player items come first, then ground items, then creatures, and the slots follow
            // that order.
            items.AddRange(GetItemsOfType(inventory, filterData.type));

            if (filterData.useGroundInventory)
            {
                Location location = Game.Instance.player.currentLocation;
                items.AddRange(GetItemsOfType(location.inventory, filterData.type));
            }
            if (filterData.includeMountItems)
            {
                foreach (var creatureItem in Game.Instance.player.GetCreaturesAsItems())
                {
                    // Each creature becomes a stack of one.
                    items.Add(new ItemAggregate(creatureItem, 1));
                }
            }
            // Assigned rather than added, dropping any earlier caller's callback.
            this.itemPickedCallback = filterData.callback;
            

            this.promptText.text = filterData.promptText;


            int itemCount = 0;
            foreach (ItemAggregate itemAggregate in items)
            {
                // A null predicate keeps every item.
                if (filterData.filterPredicate == null || filterData.filterPredicate(itemAggregate.item))
                {
                    var filteredItemSlot = Instantiate<FilteredItemUI>(this.itemSlotPrefab, this.itemsPanel.transform);
                    filteredItemSlot.item = itemAggregate;
                    filteredItemSlot.icon.sprite = SpriteCache.GetIcon(itemAggregate.item.GetIcon());
                    filteredItemSlot.hoverToolTip.helpText = itemAggregate.item.GetDescription();
                    // Only filled slots are subscribed, so clicking an empty slot selects nothing.
                    filteredItemSlot.itemPickedCallback += this.HandleItemPicked;
                    itemCount++;
                }
            }

            // Add some blank spots.
            for (int i = itemCount; i < Game.Instance.player.inventory.NumberOfSlots; i++)
            {
                // Padding runs from the filled count up to the slot count. With 7 items and 20
                // slots, 13 empty slots are added, and none are added when the items already reach
                // the count.
                var slot = Instantiate<FilteredItemUI>(this.itemSlotPrefab, this.itemsPanel.transform);
                slot.icon.enabled = false;
            }
            initialized = true;
        }

        /// <summary>
        /// A null inventory yields an empty list, so a location without one adds nothing.
        /// </summary>
        private List<ItemAggregate> GetItemsOfType(Inventory inventory, Type type)
        {
            if (inventory == null)
            {
                return new List<ItemAggregate>();
            }
            return inventory.GetItemAggregatesOfType(type);
        }

        private void HandleItemPicked(FilteredItemUI itemPicked)
        {
            // Clearing the previous highlight first keeps exactly one slot highlighted.
            this.itemSelected?.DisableHighlight();
            this.itemSelected = itemPicked;
            this.itemSelected.EnableHighlight();
        }

        private void HandleCancel()
        {
            if(this.cancelClickedSFX != "")
            {
                Messenger<string>.Broadcast(Events.PlaySound, this.cancelClickedSFX);
            }
            this.CloseWindow();
        }

        private void HandleAccept()
        {
            // Accept with nothing selected does nothing and leaves the window open.
            if (itemSelected == null)
            {
                return;
            }

            // The callback runs before closing and receives the item taken out of its aggregate.
            itemPickedCallback?.Invoke(itemSelected.item.item);

            if(this.acceptClickedSFX != "")
            {
                Messenger<string>.Broadcast(Events.PlaySound, this.acceptClickedSFX);
            }
            this.CloseWindow();
        }

        /// <summary>
        /// Resets state so a later Init is accepted. Actually hiding the window is left to whoever
        /// listens for the event.
        /// </summary>
        private void CloseWindow()
        {
            initialized = false;
            itemSelected = null;
            this.itemsPanel.transform.DestroyAllChildren();
            Messenger.Broadcast(Events.HideFilteredItemPicker);
        }

    }
}
