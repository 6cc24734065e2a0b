/*
 * The storage inventory of one mage tower, found by its map coordinates rather than held as a
 * reference. Its slot count is the tower's base storage from a shared data file plus every storage
 * bonus the tower has. HandleInventoryShrinking moves items to the player when that count falls
 * below the number of used slots. The coordinates are carried through saves by the row's
 * SetBaseInventoryRow and SetBaseInventory overrides.
 */
using Archmage.ChunkyMageTower;
using Archmage.GameSaveSystems;
using Defiance.SaveSystem;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class TowerInventory : Inventory
    {
        public int x, y;

        #region ( Setup )

        public TowerInventory() : base()
        {
            name = "Mage Tower";
        }

        public TowerInventory(MageTower tower) : this()
        {
            x = tower.X;
            y = tower.Y;
        }

        /// <summary>
        /// Static and filled at most once by LoadTowerData, so all tower inventories share the
        /// parsed file.
        /// </summary>
        static TowerRoomsData towerData = null;

        protected override int GetNumberOfSlots()
        {
            // If no tower exists at the stored coordinates, the inventory reports zero slots.
            var tower = MageTowers.GetMageTower(x, y);
            if (tower == null)
                return 0;

            LoadTowerData();
            int baseSlots = towerData.baseTowerStorage;
            int bonusSlots = tower.bonuses.OfType<MageTowerStorageBonus>().Sum(x => x.slots);
            return baseSlots + bonusSlots;
        }

        public void HandleInventoryShrinking()
        {
            int maxSlots = GetNumberOfSlots();
            // For example, 12 used slots against a new maximum of 10 gives a difference of 2, so
            // two non-empty slots are moved out; a difference of zero or less means everything
            // still fits.
            int difference = GetUsedSlots().Count - maxSlots;

            if (difference <= 0)
                return;

            Game.Instance.Notice($"You no longer have enough room in your tower for {difference} items.");

            int numChanged = 0;
            // Walks backwards from the last slot, so slots at the end of the list are emptied
            // first and removing an entry does not shift the indexes still to visit.
            for (int i = inventorySlots.Count - 1; i >= 0; i--)
            {
                var slot = inventorySlots[i];
                if (!slot.IsEmpty())
                {
                    // The slot itself is taken out of the list, and its whole stack is passed to
                    // the player's inventory.
                    inventorySlots.Remove(slot);
                    numChanged++;
                    Game.Instance.player.inventory.Add(slot.ItemStack.FirstItem, slot.ItemStack.Count);
                }

                if (numChanged >= difference)
                    break;
            }
        }

        void LoadTowerData()
        {
            if (towerData != null)
                return;

            towerData = JsonUtility.FromJson<TowerRoomsData>(ResourceLoader.GetFileContents("Data/Misc/TowerRooms"));
        }

        #endregion ( Setup )

        #region ( Save/Load )

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // As in the player inventory, the id is registered before the base fields are written,
            // so a nested save that reaches this inventory reuses it.
            GameSaveSystem.visitedObjects.Add(this, row.id);
            //End before any more fields are set.
            row.SetBaseInventoryRow(this);

            return row.id;
        }

        public class DataRow : InventoryDataRow
        {
            public int x, y;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }


            public override ISaveable Extract()
            {
                var inventory = new TowerInventory();
                SetBaseInventory(inventory);
                return inventory;
            }

            public override void SetBaseInventoryRow(Inventory inventory)
            {
                base.SetBaseInventoryRow(inventory);

                var towerInventory = inventory as TowerInventory;
                x = towerInventory.x;
                y = towerInventory.y;
            }

            protected override void SetBaseInventory(Inventory inventory)
            {
                base.SetBaseInventory(inventory);

                (inventory as TowerInventory).x = x;
                (inventory as TowerInventory).y = y;
            }
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
        }

        #endregion ( Save/Load )
    }
}
