/*
 * Defines a food whose Init sets a Skill buff tagged "ration" for WorldDate.hoursPerWeek, passing
 * 4 and Stat.Perception. CreateDataRow and the nested DataRow save this item and rebuild it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodRoastElk : Food {
        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 4, Stat.Perception);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodRoastElk();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // If visitedObjects already holds this item, its stored id is returned and no
            // duplicate row is written.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
