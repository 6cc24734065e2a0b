/*
 * Marble item and its save row: CreateDataRow reuses an id already held in visitedObjects or
 * builds a new row, and Extract turns that row back into a new Marble.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Marble : Item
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
				// This resolves to Archmage.Marble+DataRow, so the outer type tells apart the many
				// classes named DataRow.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Marble();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
