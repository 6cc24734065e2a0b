/*
 * Gives FoodRoastedRootVegetables save support: CreateDataRow writes a nested DataRow, and
 * DataRow.Extract builds a new FoodRoastedRootVegetables from that row.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodRoastedRootVegetables : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodRoastedRootVegetables();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // An item already found in visitedObjects returns its stored id, so no second row is
            // created for it.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
