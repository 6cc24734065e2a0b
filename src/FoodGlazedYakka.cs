/*
 * Sets up a food whose Init builds a Skill buff tagged "ration" lasting WorldDate.hoursPerWeek *
 * 2. CreateDataRow saves the item as the nested DataRow, and DataRow.Extract builds a new
 * FoodGlazedYakka from such a row.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodGlazedYakka : Food {
        public override void Init() {
            // The amount argument is 0 here; the real bonuses come from the two AddSkill calls
            // that follow, which add 3 Athletics and 3 HandleAnimal.
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek * 2, this, "ration", 0);
            buff.AddSkill(Stat.Athletics, 3);
            buff.AddSkill(Stat.HandleAnimal, 3);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodGlazedYakka();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // If this item is already in visitedObjects, its stored id is returned and no second
            // row is built.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);
            return d.id;
        }
    }
}
