/*
 * Lets FoodLegofLamb be saved and loaded: CreateDataRow writes it as a nested DataRow, and
 * DataRow.Extract builds a new FoodLegofLamb from it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodLegofLamb : Food {
 
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodLegofLamb();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // An item already found in visitedObjects returns its stored id instead of getting a
            // duplicate row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }

    }
}
