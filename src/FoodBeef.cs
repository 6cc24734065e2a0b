/*
 * A food item with no Init override that saves as a FoodBeef.DataRow and rebuilds a FoodBeef from
 * that row when loaded.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodBeef : Food
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodBeef.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				// rowType holds the nested type's full name, here "Archmage.FoodBeef+DataRow".
				rowType = typeof(FoodBeef.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodBeef();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
