/*
 * A food item that sets a Persuasion skill buff and saves and restores itself through its nested
 * data row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodFriedEggs : Food
	{
		public override void Init()
		{
			// Each Init replaces buff with a Skill buff from this food giving 1 to Stat.Persuasion
			// under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 1f, Stat.Persuasion);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodFriedEggs.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				// Each new row draws the next id from GetNextId.
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodFriedEggs.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodFriedEggs();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
