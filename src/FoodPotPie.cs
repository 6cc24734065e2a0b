/*
 * Gives FoodPotPie save support: CreateDataRow writes a nested DataRow, and DataRow.Extract builds
 * a new FoodPotPie from that row.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodPotPie : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodPotPie();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // Order of steps: return the known id from visitedObjects, or else create a row, pass
            // it to SaveRow, set its base-item fields, and return the id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }

    }
}
