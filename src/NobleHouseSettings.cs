/*
 * Keeps a power value for each noble house, with every house starting at 0.5, and saves the table
 * as a DataRow.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
	[Serializable]
	public class NobleHouseSettings : ISaveable
	{
		Dictionary <NobleHouse, float> housePower = new Dictionary<NobleHouse, float>() {
			{ NobleHouse.A, 0.5f },
			{ NobleHouse.B, 0.5f },
			{ NobleHouse.C, 0.5f },
			{ NobleHouse.D, 0.5f },
			{ NobleHouse.E, 0.5f }
		};

		public virtual ulong CreateDataRow ()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey (this)) {
				return GameSaveSystem.visitedObjects [this];
			}

			var row = new DataRow ();
			GameSaveSystem.SaveRow (row, this);

			// Assigns the same dictionary instance rather than a copy, so a change through either
			// object shows in the other.
			row.housePower = housePower;

			return row.id;
		}

		public class DataRow : BaseDataRow
		{
			public Dictionary<NobleHouse, float> housePower = new Dictionary<NobleHouse, float> ();

			public DataRow ()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof (DataRow).ToString ();
			}

			public override ISaveable Extract ()
			{
				NobleHouseSettings nobleHousePrefSetting = new NobleHouseSettings ();
				// Also shares the row's dictionary instead of copying it.
				nobleHousePrefSetting.housePower = housePower;

				return nobleHousePrefSetting;
			}
		}
	}
}
