/*
 * Metal item and its save row: CreateDataRow returns the id recorded in visitedObjects or builds a
 * new row, and Extract turns that row back into a new Metal.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Metal : Item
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
				// This resolves to Archmage.Metal+DataRow, which is distinct from every other
				// item's nested DataRow.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Metal();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
