/*
 * A food item with no buff set here that saves as a FoodCookedGrains.DataRow and is rebuilt from
 * it.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCookedGrains : Food
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			// Made only for an unvisited object; SaveRow receives it before SetBaseItemRow fills
			// its base item fields.
			var row = new FoodCookedGrains.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodCookedGrains.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodCookedGrains();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
