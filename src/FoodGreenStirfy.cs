/*
 * Defines a food whose Init creates a Skill buff tagged "ration", lasting WorldDate.hoursPerWeek
 * and passing 3 and Stat.Storm. CreateDataRow and the nested DataRow save this item and rebuild
 * it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodGreenStirfy : Food {
        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 3, Stat.Storm);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodGreenStirfy();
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
