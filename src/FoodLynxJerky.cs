/*
 * Defines a food whose Init sets a Skill buff tagged "ration" for WorldDate.hoursPerWeek, passing
 * 2 and Stat.Stealth. The nested DataRow and CreateDataRow save this item and restore it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodLynxJerky : Food {
        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2, Stat.Stealth);
        }
        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodLynxJerky();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // If visitedObjects already holds this item, its stored id is returned and no new row
            // is created.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
