/*
 * A food item that sets a Persuasion skill buff and saves and restores itself through its nested
 * data row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodEmpireCake : Food
	{
		public override void Init()
		{
			// Replaces buff with a Skill buff from this food giving 5 to Stat.Persuasion under the
			// "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 5f, Stat.Persuasion);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				// A repeat visit returns the recorded id rather than saving the object again.
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodEmpireCake.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodEmpireCake.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodEmpireCake();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
