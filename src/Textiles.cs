/*
 * Textiles item and its save row: CreateDataRow returns the id held in visitedObjects or builds a
 * new row, and Extract turns that row back into a new Textiles.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Textiles : Item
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
				// This resolves to Archmage.Textiles+DataRow, unique among the same-named row
				// classes.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Textiles();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
