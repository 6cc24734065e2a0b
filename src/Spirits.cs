/*
 * Spirits item and its save row: CreateDataRow reuses the id recorded in visitedObjects or builds
 * a new row, and Extract turns that row back into a new Spirits.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Spirits : Item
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
				// This resolves to Archmage.Spirits+DataRow, unique among the same-named row
				// classes.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Spirits();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
