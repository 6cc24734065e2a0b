/*
 * A food item that sets an Arcane skill buff and saves and restores itself through its nested data
 * row.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodDeepFriedAgave : Food
	{
		public override void Init()
		{
			// Builds a new Skill buff from this food giving 2 to Stat.Arcane, replacing any
			// earlier buff.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 2f, Stat.Arcane);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				// Already visited: the stored id is returned and no new row is made.
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodDeepFriedAgave.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodDeepFriedAgave.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodDeepFriedAgave();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
