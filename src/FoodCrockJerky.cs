/*
 * A food item that sets a Survival skill buff and saves itself as a nested data row that can be
 * rebuilt into a FoodCrockJerky.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	// NOT Beef Jerky
	public class FoodCrockJerky : Food
	{
		public override void Init()
		{
			// Replaces buff with a Skill buff from this food giving 4 to Stat.Survival under the
			// "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 4f, Stat.Survival);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodCrockJerky.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				// rowType is set to "Archmage.FoodCrockJerky+DataRow".
				rowType = typeof(FoodCrockJerky.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodCrockJerky();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
