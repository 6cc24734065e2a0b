/*
 * A food item that sets an Arcane skill buff and saves and restores itself through its nested data
 * row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodDumplingSoup : Food
	{
		public override void Init()
		{
			// Each Init replaces buff with a Skill buff from this food giving 4 to Stat.Arcane
			// under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 4f, Stat.Arcane);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodDumplingSoup.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodDumplingSoup.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				// Always a new FoodDumplingSoup, handed to SetBaseItem before it is returned.
				var d = new FoodDumplingSoup();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
