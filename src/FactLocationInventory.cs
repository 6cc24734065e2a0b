/*
 * Gives each location a stocked inventory fact that decays over time. Generate builds an
 * InventoryLocation for a Location source, initializing it on the location and then filling it
 * from the random source, and returns a plain empty Inventory for any other source. HasExpired
 * reports true once the source's simulated time since last processing reaches one month of hours.
 * Expire decays the location inventory and removes the fact from the source when no items remain.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    /// <summary>
    /// An ongoing inventory of the items that can be picked up at this location.
    /// </summary>
    public class FactLocationInventory<T> : BaseFact<T>, IFactExpirable
    {
        public float ExpirationInterval => WorldDate.hoursPerMonth;
        public override object Generate(Random random, IFactable source)
        {
            if (source is Location location)
            {
                InventoryLocation inventory = new InventoryLocation(location);
                location.InitializeInventory(inventory);
                location.GenerateInventory(random, inventory);
                return inventory;
            }
            return new Inventory();
        }
        public void Expire(IFactable source)
        {
            InventoryLocation inventory = data[source.id] as InventoryLocation;
            inventory.AutoDecayInventory();
            if (inventory.IsEmptyOfItems())
                Remove(source);
        }
        public bool HasExpired(IFactable source) => source.Get(Facts.simulatable).TimeSinceProcessed.InPartialHours >= ExpirationInterval;

        #region Saving and Loading

        public override ulong CreateDataRow()
        {
            // A fact already written in this save pass returns its recorded row id, so a shared
            // instance gets a single row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        public class DataRow : BaseFactDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                return new FactLocationInventory<T>();
            }
        }
        #endregion
    }
}
