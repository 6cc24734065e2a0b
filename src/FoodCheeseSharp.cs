/*
 * A food item with no Init override that saves as a FoodCheeseSharp.DataRow and is restored from
 * it.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCheeseSharp : Food
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodCheeseSharp.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodCheeseSharp.DataRow).ToString();
			}
			/// <summary>
			/// Returns a new FoodCheeseSharp after SetBaseItem has been given it, so the loaded
			/// item is a FoodCheeseSharp.
			/// </summary>
			public override ISaveable Extract()
			{
				var d = new FoodCheeseSharp();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
