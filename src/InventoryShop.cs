/*
 * A location inventory for shops that also remembers the date it was last stocked. Saving writes
 * the base inventory fields plus the location and lastStocked as the ids of their own rows, or 0
 * when null. FillReference resolves both ids back to objects after the base class has filled its
 * references.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class InventoryShop : InventoryLocation
    {
        /// <summary>
        /// Only saved and restored here; nothing in this class reads or updates it.
        /// </summary>
        public WorldDate lastStocked;

        #region ( Setup )

        [ForSerializationOnly]
        private InventoryShop() { }

        public InventoryShop(Location location) : base(location)
        {
        }

        #endregion ( Setup )

        #region ( Save/Load )

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseInventoryRow(this);

            // locationID is inherited from InventoryLocationDataRow; this class sets it here and
            // FillReference reads it.
            row.locationID = (location as Location)?.CreateDataRow() ?? 0;
            row.lastStocked = (lastStocked as WorldDate)?.CreateDataRow() ?? 0;

            return row.id;
        }

        public class DataRow : InventoryLocationDataRow
        {
            public ulong lastStocked;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var inventory = new InventoryShop();
                SetBaseInventory(inventory);
                return inventory;
            }
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            var thisRow = row as DataRow;
            location = GameSaveSystem.GetById(thisRow.locationID) as Location;
            lastStocked = GameSaveSystem.GetById(thisRow.lastStocked) as WorldDate;
        }

        #endregion ( Save/Load )
    }
}
