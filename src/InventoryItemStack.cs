/*
 * Holds the items stacked in one inventory slot and decides what may share a stack: any item
 * enters an empty stack, otherwise only items with the same id, never unique ones, and never an
 * item already present. Adding and removing keep each item's inventory field in step with the
 * owning slot's inventory. Clear, remove-amount, swap and transfer check with CanRemove or CanAdd
 * before changing anything, and log through DLogger when a later step fails. The DataRow saves
 * items as row ids, and FillReference rebuilds the list from them.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class InventoryItemStack : ISaveable
    {
        /// <summary>
        /// Order matters: FirstItem reads the front and TryRemoveAmount takes from the back.
        /// </summary>
        private List<Item> items = new List<Item>();
        /// <summary>
        /// Owning slot. TryAdd and TryRemove read its inventory, so it must be set before they run.
        /// </summary>
        public InventorySlot inventorySlot;

        /// <summary>
        /// Returns a copy, so callers can iterate or keep it while the stack changes; a null list
        /// is recreated first.
        /// </summary>
        public List<Item> ItemReferences
        {
            get
            {
                if (items == null)
                {
                    items = new List<Item>();
                }

                return new List<Item>(items);
            }
        }

        /// <summary>
        /// Null for an empty stack. Since all items share one id, it stands for the whole stack.
        /// </summary>
        public Item FirstItem
        {
            get
            {
                return items.FirstOrDefault();
            }
        }

        /// <summary>
        /// Checks that every item can be removed before touching any. Removal then walks a copy,
        /// since TryRemove edits items. A removal that fails after the checks is logged and
        /// skipped, and the method still returns true.
        /// </summary>
        public bool TryClear()
        {
            if (!CanClear())
            {
                return false;
            }

            List<Item> itemsToRemove = items.ToList();
            foreach (Item item in itemsToRemove)
            {
                if (!CanRemove(item))
                {
                    return false;
                }
            }

            foreach (Item item in itemsToRemove)
            {
                if (!TryRemove(item))
                {
                    DLogger.Error("We ran an initial test to see if we could remove everything from this inventory, but on a pass to actually remove " + item + ", we couldn't do so. Continuing with the rest of the inventory from here, although " + item + " will not be properly removed.");
                }
            }

            return true;
        }

        public bool CanClear()
        {
            foreach (Item item in items)
            {
                if (!CanRemove(item))
                {
                    return false;
                }
            }

            return true;
        }

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public bool TryAdd(Item item)
        {
            if (!CanAdd(item))
            {
                return false;
            }

            item.inventory = inventorySlot.inventory;
            items.Add(item);
            return true;
        }

        public bool TryRemove(Item item)
        {
            if (!CanRemove(item))
            {
                return false;
            }

            // The item's inventory is cleared only if it still points at this slot's inventory, so
            // an item already reassigned elsewhere keeps its new owner.
            if (item.inventory == inventorySlot.inventory)
            {
                item.inventory = null;
            }
            items.Remove(item);
            return true;
        }

        /// <summary>
        /// Removes the last amount items. An amount above Count is clamped to Count. Zero is logged
        /// and reported as success. A negative amount removes nothing and returns true, because
        /// both loops start past the last index.
        /// </summary>
        public bool TryRemoveAmount(int amount)
        {
            if (amount > items.Count)
            {
                DLogger.Error("Tried to remove " + amount + " items from " + this + ", even though it only contains " + items.Count + ". Setting amount to remove to " + items.Count + ".");
                amount = items.Count;
            }
            if (amount == 0)
            {
                DLogger.Error("Tried to remove " + amount + " items from " + this + ". Marking this removal as successful, but this may result in unexpected behavior.");
                return true;
            }

            // Example: with 5 items and amount 2, startingIndex is 3. Indices 4 and 3 are checked,
            // then removed from the back, which keeps lower indices valid while the list shrinks.
            int startingIndex = items.Count - amount;
            for (int i = items.Count - 1; i >= startingIndex; i--)
            {
                Item item = items[i];
                if (!CanRemove(item))
                {
                    DLogger.Error("Cannot remove " + items[i] + " from " + this + ".");
                    return false;
                }
            }

            for (int i = items.Count - 1; i >= startingIndex; i--)
            {
                Item item = items[i];
                if (!TryRemove(item))
                {
                    DLogger.Error("Tried and failed to remove " + items[i] + " from " + this + ".");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rules in order: a null item is rejected; an empty stack accepts any item, even a unique
        /// one; the same instance twice is rejected; a unique item on either side is rejected;
        /// otherwise the ids must match, so a second item with id "arrow" joins a stack of arrows.
        /// </summary>
        public bool CanAdd(Item item)
        {
            if (item == null)
            {
                DLogger.Error("Checked to see if we could add a null item to this InventoryItemStack.");
                return false;
            }
            else if (Count == 0)
            {
                return true;
            }
            else if (items.Contains(item))
            {
                DLogger.Error("Checked to see if we could add " + item + " to this " + nameof(InventoryItemStack) + ", but it already exists in this " + nameof(InventoryItemStack) + ".");
                return false;
            }
            else if (FirstItem.unique || item.unique)
            {
                return false;
            }
            else if (FirstItem.id == item.id)
            {
                return true;
            }

            return false;
        }

        public bool CanRemove(Item item)
        {
            if (item == null)
            {
                DLogger.Error("Tried to remove a null item from this InventoryItemStack.");
                return false;
            }
            else if (items.Contains(item))
            {
                return true;
            }

            return false;
        }

        public bool ContainsInstance(Item instance)
        {
            foreach (Item item in items)
            {
                if (item == instance)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Snapshots both item lists, clears both stacks, then refills each with the other's former
        /// items, this stack's old items going to otherStack first. Any failure after the clears
        /// returns false without putting the removed items back.
        /// </summary>
        public bool TrySwapItemsWith(InventoryItemStack otherStack)
        {
            if (CanClear() == false || otherStack.CanClear() == false)
            {
                return false;
            }

            List<Item> thisItemStack = ItemReferences;
            List<Item> otherItemStack = otherStack.ItemReferences;

            if (TryClear() == false)
            {
                DLogger.Error("Was unable to clear " + this + ", even though our initial test said we should be able to. Exiting before completion, but the inventory is now in an unexpected state.");
                return false;
            }

            if (otherStack.TryClear() == false)
            {
                DLogger.Error("Was unable to clear " + otherStack + ", even though our initial test said we should be able to. Exiting before completion, but the inventory is now in an unexpected state.");
                return false;
            }

            foreach (Item item in otherItemStack)
            {
                if (CanAdd(item) == false)
                {
                    DLogger.Error("Unable to add " + item + " to " + this + ". Exiting before completion, but the inventory is now in an unexpected state.");
                    return false;
                }
            }

            foreach (Item item in thisItemStack)
            {
                if (otherStack.CanAdd(item) == false)
                {
                    DLogger.Error("Unable to add " + item + " to " + otherStack + ". Exiting before completion, but the inventory is now in an unexpected state.");
                    return false;
                }
            }

            foreach (Item item in otherItemStack)
            {
                if (CanAdd(item) == false)
                {
                    DLogger.Error("Unable to add " + item + " to " + this + ". Exiting before completion, but the inventory is now in an unexpected state.");
                    return false;
                }
            }

            foreach (Item item in thisItemStack)
            {
                if (otherStack.TryAdd(item) == false)
                {
                    DLogger.Error("Failed to add " + item + " to " + otherStack + ". Exiting before completion, but the inventory is now in an unexpected state.");
                    return false;
                }
            }

            foreach (Item item in otherItemStack)
            {
                if (TryAdd(item) == false)
                {
                    DLogger.Error("Failed to add " + item + " to " + this + ". Exiting before completion, but the inventory is now in an unexpected state.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// CanRemove here and CanAdd on otherStack must both pass before anything moves. After
        /// that, a failed step is only logged and true is still returned.
        /// </summary>
        public bool TryTransferTo(InventoryItemStack otherStack, Item item)
        {
            if (item == null)
            {
                DLogger.Error("The item we tried to move was null.");
                return false;
            }

            if (CanRemove(item) == false)
            {
                return false;
            }
            else if (otherStack.CanAdd(item) == false)
            {
                return false;
            }

            if (TryRemove(item) == false)
            {
                DLogger.Error("Failed to remove " + item + " from " + this + ", even though the initial test said it should work. Inventory may be in an unexpected state.");
            }
            if (otherStack.TryAdd(item) == false)
            {
                DLogger.Error("Failed to add " + item + " from " + otherStack + ", even though the initial test said it should work. Inventory may be in an unexpected state.");
            }

            return true;
        }

        /// <summary>
        /// If visitedObjects already has this stack, its id is reused. Otherwise each item gets its
        /// own row and the list of their ids is stored.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.itemsIDs = new List<ulong>();
            foreach (Item item in items)
            {
                row.itemsIDs.Add(item.CreateDataRow());
            }

            return row.id;
        }

        /// <summary>
        /// Rebuilds items from the saved ids. A null id list leaves the current items untouched. A
        /// GemItem whose gem is null is dropped. Neither inventorySlot nor the items' inventory
        /// field is set here.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            DataRow data = (DataRow)row;

            if (data.itemsIDs == null)
            {
                return;
            }

            items = new List<Item>();
            foreach (ulong id in data.itemsIDs)
            {
                Item item = GameSaveSystem.GetById(id) as Item;
                if (!(item is GemItem gemItem && gemItem.gem == null))
                {
                    items.Add(item);
                }
            }
        }

        public class DataRow : BaseDataRow
        {
            public List<ulong> itemsIDs;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            /// <summary>
            /// Returns an empty stack; its items are set only by FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                return new InventoryItemStack();
            }


        }
    }


}
