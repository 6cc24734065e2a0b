/*
 * Gives FoodMuttonMash save support: CreateDataRow writes a nested DataRow, and DataRow.Extract
 * makes a new FoodMuttonMash from that row.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodMuttonMash : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodMuttonMash();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // If this item is already in visitedObjects, its stored id is returned and no row is
            // built.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }

    }
}
