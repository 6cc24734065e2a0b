/*
 * A food item that sets a Strength skill buff and saves itself as a nested data row, which can
 * later be turned back into a FoodBearStew.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodBearStew : Food
    {

		public override void Init()
		{
			// Each call to Init replaces buff with a new Skill buff built from this food, giving 1
			// to Stat.Strength under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 1f, Stat.Strength);
		}

		public override ulong CreateDataRow()
		{
			// If visitedObjects already holds this object, its recorded id is returned and no
			// second row is made.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodBearStew.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodBearStew.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodBearStew();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
