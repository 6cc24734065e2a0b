/*
 * Lets FoodLongNoodles be saved and loaded: CreateDataRow writes a nested DataRow, and
 * DataRow.Extract builds a new FoodLongNoodles from it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodLongNoodles : Food {

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodLongNoodles();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // Order of steps: return the id already stored in visitedObjects, or else build a row,
            // call SaveRow, fill its base-item fields, and return its id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
