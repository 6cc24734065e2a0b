/*
 * A food item that sets a Perception skill buff and saves and restores itself through its nested
 * data row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodDeepFriedElkBalls : Food
	{
		public override void Init()
		{
			// Each call replaces buff with a Skill buff from this food giving 2 to Stat.Perception
			// under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Perception);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodDeepFriedElkBalls.DataRow();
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
				rowType = typeof(FoodDeepFriedElkBalls.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodDeepFriedElkBalls();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
