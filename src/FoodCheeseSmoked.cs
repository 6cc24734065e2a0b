/*
 * A food item that sets a Craft skill buff and saves and restores itself through its nested data
 * row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCheeseSmoked : Food
	{
		public override void Init()
		{
			// Replaces buff on every call with a Skill buff from this food that gives 2 to
			// Stat.Craft under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Craft);
		}

		public override ulong CreateDataRow()
		{
			// A repeat visit returns the recorded id instead of saving the object twice.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodCheeseSmoked.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodCheeseSmoked.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodCheeseSmoked();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
