/*
 * A food item that sets a Scholarship skill buff and saves and restores itself through its nested
 * data row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodFriedFish : Food
	{
		public override void Init()
		{
			// Replaces buff with a Skill buff from this food giving 2 to Stat.Scholarship, one
			// more than FoodDriedFish gives.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Scholarship);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				// Already visited: the stored id is reused.
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodFriedFish.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodFriedFish.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodFriedFish();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
