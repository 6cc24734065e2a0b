/*
 * Fact holding a shop's stock. For a Building source it builds an InventoryShop tied to the
 * building as a location, lets the building initialise it, fills it with generated items and then
 * items drawn from the owner's tier, and returns it; any other source gets a plain Inventory. The
 * stored stock counts as expired once a month of world hours has passed since the last restock or
 * since the source was last simulated, and Expire then removes it so it can be generated again.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FactShopInventory<T> : BaseFact<T>, IFactExpirable
    {
        #region Expirable Interface

        /// <summary>
        /// Expressed in hours so it can be compared directly with the InHours and InPartialHours
        /// values below.
        /// </summary>
        public float ExpirationInterval => WorldDate.hoursPerMonth;

        #endregion

        public override object Generate(System.Random random, IFactable source)
        {
            Building building = source as Building;
            if (building != null)
            {
                Location location = building;
                InventoryShop inventory = new InventoryShop(location);
                // The inventory is initialised before any items are generated into it, and
                // owner-tier items are added after the building's own generated stock.
                building.InitializeInventory(inventory);
                building.GenerateInventory(random, inventory);
                building.GenerateItemsFromOwnerTier(random, inventory);
                return inventory;
            }
            return new Inventory();
        }

        #region Save/Load System
        public class DataRow : BaseFact<T>.BaseFactDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                return new FactShopInventory<T>();
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        #endregion
        #region Expirable Interface

        public void Expire(IFactable source)
        {
            Remove(source);
        }

        public bool HasExpired(IFactable source)
        {
            InventoryShop inventory = data[source.id] as InventoryShop;
            // Two separate triggers: the restock age is checked first when a restock date exists,
            // and otherwise, or if it is still too young, the time since the source was last
            // simulated decides.
            if (inventory.lastStocked != null)
            {
                WorldDateDifference timeSinceLastRestock = Game.Instance.Now - inventory.lastStocked;
                if (timeSinceLastRestock.InHours >= ExpirationInterval)
                    return true;
            }

            SimulatableObject simObject = source.Get(Facts.simulatable);
            // Reads the simulatable fact of the same source, so that fact must exist for shop
            // stock to expire.
            return simObject.TimeSinceProcessed.InPartialHours >= ExpirationInterval;
        }
        #endregion
    }

}
