/*
 * A food item with no Init override that saves as a FoodDriedFruit.DataRow and is rebuilt from it.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodDriedFruit : Food
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodDriedFruit.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				// Stores the full nested type name, "Archmage.FoodDriedFruit+DataRow".
				rowType = typeof(FoodDriedFruit.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodDriedFruit();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
