/*
 * A food item with no Init override that writes itself to a FoodBeefJerky.DataRow and restores
 * from it.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodBeefJerky : Food
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			// A row is made only when this object is not yet in visitedObjects; SaveRow receives
			// it with this object before SetBaseItemRow fills in the base item fields.
			var row = new FoodBeefJerky.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodBeefJerky.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodBeefJerky();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
