/*
 * Paper item and its save row: CreateDataRow returns the id held in visitedObjects or builds a new
 * row, and Extract turns that row back into a new Paper.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Paper : Item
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
				// This resolves to Archmage.Paper+DataRow, which is distinct from every other
				// item's DataRow.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Paper();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
