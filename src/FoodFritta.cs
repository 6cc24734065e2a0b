/*
 * A food item that sets a Persuasion skill buff and saves itself as a nested data row that can be
 * rebuilt into a FoodFritta.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	// Fancy Eggs, Excellent Persuasion
	public class FoodFritta : Food
	{
		public override void Init()
		{
			// Each Init replaces buff with a Skill buff from this food giving 2 to Stat.Persuasion
			// under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Persuasion);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodFritta.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				// rowType holds "Archmage.FoodFritta+DataRow".
				rowType = typeof(FoodFritta.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodFritta();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
