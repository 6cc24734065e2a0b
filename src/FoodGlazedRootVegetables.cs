/*
 * A food item that sets an Athletics skill buff and saves itself as a nested data row that can be
 * rebuilt into a FoodGlazedRootVegetables.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	// Glazed, Minor Athletics
	public class FoodGlazedRootVegetables : Food
	{
		public override void Init()
		{
			// Each call replaces buff with a Skill buff from this food giving 1 to Stat.Athletics
			// under the "ration" label.
			buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 1f, Stat.Athletics);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodGlazedRootVegetables.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				// rowType becomes "Archmage.FoodGlazedRootVegetables+DataRow".
				rowType = typeof(FoodGlazedRootVegetables.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodGlazedRootVegetables();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
