/*
 * A food item that sets a MovementSpeed buff and saves and restores itself through its nested data
 * row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodVenisonSausage : Food
	{
		public override void Init()
		{
			// Replaces buff with a Skill-type buff from this food giving 4 to Stat.MovementSpeed
			// under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 4f, Stat.MovementSpeed);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			// Reached only on a first visit; SaveRow gets the row before SetBaseItemRow fills its
			// base item fields.
			var row = new FoodVenisonSausage.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodVenisonSausage.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodVenisonSausage();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
