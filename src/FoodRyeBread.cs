/*
 * Gives FoodRyeBread save support: CreateDataRow writes a nested DataRow, and DataRow.Extract
 * makes a new FoodRyeBread and passes it to SetBaseItem.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodRyeBread : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodRyeBread();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // If visitedObjects already holds this item, its stored id is returned and no new row
            // is made.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
