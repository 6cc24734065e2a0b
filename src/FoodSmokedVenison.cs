/*
 * Defines a food whose Init sets a Skill buff tagged "ration" for WorldDate.hoursPerWeek, passing
 * 3 and Stat.MovementSpeed. CreateDataRow and the nested DataRow save this item and restore it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodSmokedVenison : Food {
        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 3, Stat.MovementSpeed);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodSmokedVenison();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // An item already found in visitedObjects returns its stored id instead of getting a
            // second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
