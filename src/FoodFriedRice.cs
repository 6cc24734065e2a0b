/*
 * A food item that sets a Storm skill buff; CreateDataRow saves it at most once per visit as a
 * FoodFriedRice.DataRow, and that row's Extract makes a new FoodFriedRice.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodFriedRice : Food
    {
		public override void Init()
		{
			// Replaces buff with a Skill buff from this food giving 1 to Stat.Storm, half what
			// FoodFriedNoodles gives.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 1f, Stat.Storm);
		}

		public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            // First visit only: SaveRow receives the row and this object, then SetBaseItemRow
            // fills its base item fields before the id is returned.
            var row = new FoodFriedRice.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FoodFriedRice.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var d = new FoodFriedRice();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
