/*
 * One slot of an inventory, holding a single item stack and a link back to its owning inventory,
 * whose maxSlotDepth caps the stack size. Adding and removing go through the stack, and the
 * ItemStack property ensures there is always a stack linked back to this slot. On load, Extract
 * restores only the red-colour flag, and FillReference attaches the saved stack and inventory by
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class InventorySlot : ISaveable
    {
        public bool colorSlotRed;
        public Inventory inventory;

        InventoryItemStack itemStack = new InventoryItemStack();
        public InventoryItemStack ItemStack
        {
            // Recreates the stack if it is null, which can happen after FillReference when the
            // saved id does not resolve to a stack. It also links the stack back to this slot if
            // the stack has no slot yet.
            get
            {
                if (itemStack == null)
                    itemStack = new InventoryItemStack();
                if (itemStack.inventorySlot == null)
                    itemStack.inventorySlot = this;
                
                return itemStack;
            }
        }

        #region ( Setup )

        [ForSerializationOnly]
        private InventorySlot() { }

        public InventorySlot(Inventory inventory)
        {
            this.inventory = inventory;
        }

        #endregion ( Setup )


        public bool IsEmpty()
        {
            return ItemStack.Count <= 0;
        }

        public int AmountOfItemThatCanBeAdded(Item item)
        {
            // An empty slot accepts a full stack, a slot holding another item id accepts none, and
            // otherwise the slot accepts its remaining room. With a depth of 32 and 20 items of
            // the same id already in the slot, 12 more fit.
            if (IsEmpty())
                return inventory.maxSlotDepth;
            if (ItemStack.FirstItem.id != item.id)
                return 0;

            return inventory.maxSlotDepth - ItemStack.Count;
        }

        /// <summary>
        ///     Try to add an item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True if the item was successfully added to the slot.</returns>
        public bool AddItemToSlot(Item item)
        {
            return ItemStack.TryAdd(item);
        }

        public void RemoveItemFromSlot(int amount = 1)
        {
            ItemStack.TryRemoveAmount(amount);
        }

        #region ( Data Storage )

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.colorSlotRed = colorSlotRed;
            // The stack is read through the property, so a missing stack is created before saving
            // and there is always a stack to write.
            row.itemStackID = (ItemStack as InventoryItemStack)?.CreateDataRow() ?? 0;
            row.inventory = (inventory as Inventory)?.CreateDataRow() ?? 0;

            return row.id;
        }

        public class DataRow : BaseDataRow
        {
            public ulong itemStackID;
            public bool colorSlotRed;
            public ulong inventory;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new InventorySlot()
                {
                    colorSlotRed = colorSlotRed
                };
            }
        }

        public virtual void FillReference(BaseDataRow row)
        {
            var thisRow = (DataRow)row;
            itemStack = GameSaveSystem.GetById(thisRow.itemStackID) as InventoryItemStack;
            inventory = GameSaveSystem.GetById(thisRow.inventory) as Inventory;
        }


        #endregion ( Data Storage )
    }
}
