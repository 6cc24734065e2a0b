/*
 * Defines a food whose Init creates a Skill buff tagged "ration" lasting WorldDate.hoursPerWeek,
 * passing 2 and Stat.CraftPotion. CreateDataRow and the nested DataRow save this item and restore
 * it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodPigeonPie : Food {
        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2, Stat.CraftPotion);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodPigeonPie();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // An item already found in visitedObjects returns its stored id, so no duplicate row
            // is built.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
