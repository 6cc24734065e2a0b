/*
 * A food item that sets a Storm skill buff and saves and restores itself through its nested data
 * row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodFriedNoodles : Food
	{
		public override void Init()
		{
			// Each call replaces buff with a Skill buff from this food giving 2 to Stat.Storm
			// under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Storm);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodFriedNoodles.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodFriedNoodles.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				// Always returns a new FoodFriedNoodles after passing it to SetBaseItem.
				var d = new FoodFriedNoodles();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
