/*
 * Defines a food whose Init builds a Skill buff tagged "ration" lasting WorldDate.hoursPerWeek and
 * then adds two skills to it. CreateDataRow and the nested DataRow save this item and restore it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodRedStirfry : Food {
        public override void Init() {
            // The amount argument is 0 and no stat is passed; the buff gets its values from the
            // AddSkill calls below, 2 Storm and 4 Fire.
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 0);
            buff.AddSkill(Stat.Storm, 2);
            buff.AddSkill(Stat.Fire, 4);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodRedStirfry();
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
