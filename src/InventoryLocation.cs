/*
 * Inventory for a location. Its slots expand automatically from a minimum of 16, it tells the
 * location about each added item, and it can wipe slots whose items are not protected from decay.
 * Its data row adds the location's row id to the base inventory fields.
 */
using System.Collections.Generic;
using Archmage.Creatures;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class InventoryLocation : Inventory
    {
        public Location location;

        /// <summary>
        /// Items carrying any of these tags survive AutoDecayInventory; by default only boats do.
        /// </summary>
        public List<ItemTag> doNotDecayTags = new List<ItemTag>
        {
            ItemTag.Boat
        };

        [ForSerializationOnly]
        protected InventoryLocation()
        {
            Initialize();
        }

        public InventoryLocation(Location location)
        {
            this.location = location;
            Initialize();
        }

        /// <summary>
        /// Both constructors call this, so an inventory rebuilt by Extract gets the same slot
        /// settings as one created in play.
        /// </summary>
        private void Initialize()
        {
            autoExpandSlots = true;
            minSlots = 16;
        }

        public override bool Add(Item item, bool updateUI = true)
        {
            if (!base.Add(item, updateUI))
            {
                return false;
            }

            location.ItemAddedToInventory(item);
            return true;
        }

        /// <summary>
        /// Each slot is judged by its first item's tags. A slot of boats is kept, and any slot with
        /// none of the listed tags is cleared whole. A clear that CanClear refuses leaves the slot
        /// as it is. The UI is refreshed once, after all slots.
        /// </summary>
        public void AutoDecayInventory()
        {
            foreach (InventorySlot slot in inventorySlots)
            {
                if (!slot.IsEmpty())
                {
                    if (doNotDecayTags.ContainsNone(slot.ItemStack.FirstItem.GetItemTags()))
                    {
                        slot.ItemStack.TryClear();
                    }
                }
            }

            UpdateInventoryUI();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            InventoryLocationDataRow row = new InventoryLocationDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseInventoryRow(this);
            row.locationID = location.CreateDataRow();

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            InventoryLocationDataRow data = row as InventoryLocationDataRow;

            location = GameSaveSystem.GetById(data.locationID) as Location;
        }

        public class InventoryLocationDataRow : InventoryDataRow
        {
            public ulong locationID;

            public InventoryLocationDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(InventoryLocationDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                InventoryLocation inventory = new InventoryLocation();
                this.SetBaseInventory(inventory);

                return inventory;
            }
        }
    }
}
