/*
 * Defines a food whose Init sets a "ration" Skill buff passing 3 and Stat.Fire. CreateDataRow and
 * the nested DataRow save this item and restore it.
 */
using UnityEngine;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodSpicyBeef : Food {
        public override void Init() {
            // The duration is WorldDate.hoursPerWeek * 2, twice the hoursPerWeek that the
            // single-duration foods use.
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek * 2, this, "ration", 3, Stat.Fire);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodSpicyBeef();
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
