/*
 * Gives FoodNut save support: CreateDataRow writes a nested DataRow, and DataRow.Extract makes a
 * new FoodNut and hands it to SetBaseItem.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodNut : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodNut();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // An item already found in visitedObjects returns its stored id instead of getting a
            // fresh row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }

    }
}
