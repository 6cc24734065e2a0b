/*
 * Defines a food whose Init creates a Skill buff tagged "ration" lasting WorldDate.hoursPerWeek,
 * passing 3 and Stat.Scholarship. CreateDataRow and the nested DataRow save this item and rebuild
 * it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodSeafoodSouffle : Food {
        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 3, Stat.Scholarship);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodSeafoodSouffle();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // If this item is already in visitedObjects, its stored id is returned and no
            // duplicate row is built.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
