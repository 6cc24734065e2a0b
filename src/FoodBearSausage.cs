/*
 * A food with no stats set in this class. Init gives it a generic Skill buff on Strength, built
 * with WorldDate.hoursPerWeek and 2f. Its DataRow rebuilds this class and copies back the saved
 * Food fields.
 */
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FoodBearSausage : Food {
        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Strength, true);
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                // Init is not called here; the saved buff comes back through Food.FillReference
                // from buffId.
                FoodBearSausage item = new FoodBearSausage();
                SetBaseItem(item);

                return item;
            }
        }
        }
}
