/*
 * Gives FoodPorridge save support: CreateDataRow writes it as a nested DataRow, and
 * DataRow.Extract builds a new FoodPorridge from such a row.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodPorridge : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodPorridge();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // If this item is in visitedObjects already, its stored id is returned and no new row
            // is made.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }

    }
}
