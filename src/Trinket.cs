/*
 * Trinket item that can be named and valued at construction, with a save row that reuses an id
 * from visitedObjects or builds a new one, and that rebuilds a Trinket through the parameterless
 * constructor.
 */
using System;
using UnityEngine;
using Defiance;

namespace Archmage
{
	public class Trinket : Item
	{
		public Trinket()
		{

		}

		public Trinket(string s, int value)
		{
			name = s;
			// The random number sits between the prefix and the name, for example
			// "ITEMTRINKET123Ring" for the name "Ring", so two trinkets with the same name usually
			// get different ids.
			id = "ITEMTRINKET" + utility.Random(1000) + s;
			baseValue = value;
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
				var baseObject = new Trinket();

				SetBaseItem(baseObject);

				return baseObject;
			}
		}
	}
}
