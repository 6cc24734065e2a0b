/*
 * Livestock item plus its save row: construction sets knownSkillRequired to 0, CreateDataRow
 * returns an id already held in visitedObjects or builds a new row, and Extract rebuilds a
 * Livestock from the row.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Livestock : Item
	{
		public Livestock() : base()
		{
			knownSkillRequired = 0;
		}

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
				// The full nested name, Archmage.Livestock+DataRow, keeps this row type apart from
				// the other item classes whose rows are also named DataRow.
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Livestock();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
