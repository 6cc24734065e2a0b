/*
 * Gives FoodJijiFruitPie save support: CreateDataRow writes it as a nested DataRow, and Extract
 * turns that row back into a new FoodJijiFruitPie.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodJijiFruitPie : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodJijiFruitPie();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // An item already found in visitedObjects returns its stored id, so it gets no second
            // row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
