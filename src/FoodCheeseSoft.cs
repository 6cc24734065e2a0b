/*
 * A food item with no Init override that is written to a FoodCheeseSoft.DataRow and read back from
 * it.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCheeseSoft : Food
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new FoodCheeseSoft.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				// rowType becomes "Archmage.FoodCheeseSoft+DataRow", the nested type's full name.
				rowType = typeof(FoodCheeseSoft.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodCheeseSoft();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
