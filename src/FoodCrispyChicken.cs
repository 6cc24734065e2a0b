/*
 * A food item that sets an Ice skill buff and saves and restores itself through its nested data
 * row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCrispyChicken : Food
	{
		public override void Init()
		{
			// Each Init replaces buff with a Skill buff from this food giving 3 to Stat.Ice under
			// the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 3f, Stat.Ice);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodCrispyChicken.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodCrispyChicken.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				// Returns a new FoodCrispyChicken after passing it to SetBaseItem.
				var d = new FoodCrispyChicken();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
