/*
 * Stained glass item and its save row: CreateDataRow returns the id held in visitedObjects or
 * builds a new row, and Extract turns that row back into a new StainedGlass.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class StainedGlass : Item
	{
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var dataObject = new DataRow();

			GameSaveSystem.SaveRow(dataObject, this);
			dataObject.SetBaseItemRow(item: this);

			return dataObject.id;
		}

		public class DataRow : ItemDataRow
		{
			public DataRow() : base()
			{
				this.id = GameSaveSystem.GetNextId();
				// This resolves to Archmage.StainedGlass+DataRow, which keeps it apart from the
				// other nested DataRow classes.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new StainedGlass();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
