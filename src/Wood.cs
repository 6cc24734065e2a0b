/*
 * Wood item that grinds into paper, with a save row: CreateDataRow reuses an id from
 * visitedObjects or builds a new row, and Extract rebuilds a Wood.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Wood : Item
	{
		public override List<Item> GrindsInto()
		{
			// Each call returns two new, separate Paper instances, so one Wood yields two Paper
			// items.
			return new List<Item>()
			{
				new Paper(),
				new Paper(),
			};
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
				this.rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var baseObject = new Wood();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
