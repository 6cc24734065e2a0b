/*
 * A food item that sets a Scholarship skill buff; CreateDataRow saves it at most once per visit as
 * a FoodDriedFish.DataRow, and that row's Extract makes a new FoodDriedFish.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodDriedFish : Food
    {
		public override void Init()
		{
			// Replaces buff with a Skill buff from this food giving 1 to Stat.Scholarship under
			// the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 1f, Stat.Scholarship);
		}

		public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            // First visit only: SaveRow gets this row and object, then SetBaseItemRow fills the
            // base item fields before the id is returned.
            var row = new FoodDriedFish.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FoodDriedFish.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var d = new FoodDriedFish();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
