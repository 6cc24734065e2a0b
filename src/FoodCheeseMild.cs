/*
 * A food item that saves as a FoodCheeseMild.DataRow and is rebuilt from that row; no buff is set
 * here.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FoodCheeseMild : Food
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			// Only reached on a first visit; the row is passed to SaveRow with this object, then
			// SetBaseItemRow fills its base item fields.
			var row = new FoodCheeseMild.DataRow();
			GameSaveSystem.SaveRow(row, this);

			row.SetBaseItemRow(this);
			return row.id;
		}

		public class DataRow : FoodDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FoodCheeseMild.DataRow).ToString();
			}
			public override ISaveable Extract()
			{
				var d = new FoodCheeseMild();
				SetBaseItem(d);
				return d;
			}
		}
	}
}
