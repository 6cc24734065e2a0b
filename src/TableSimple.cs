/*
 * A TableRF variant with a different prefab and five anchor points on its top, at height 0.96: one
 * in the center and one at each combination of ±0.3 on x and ±0.6 on z. Its own row type makes
 * loading rebuild a TableSimple rather than a TableRF.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class TableSimple : TableRF
	{
		/// <summary>
		/// The TableRF constructor runs first, so size and symbol come from it, and only the prefab
		/// is replaced here.
		/// </summary>
		public TableSimple()
		{
			prefab = "Library/Props/Table_Simple";
			anchorsTop = new List<DTransform>(5);
			anchorsTop.Add(new DTransform(0, 0.96f, 0));
			anchorsTop.Add(new DTransform(0.3f, 0.96f, 0.6f));
			anchorsTop.Add(new DTransform(0.3f, 0.96f, -0.6f));
			anchorsTop.Add(new DTransform(-0.3f, 0.96f, 0.6f));
			anchorsTop.Add(new DTransform(-0.3f, 0.96f, -0.6f));
		}

		public class TableSimpleDataRow : TableRF.DataRow
		{
			public TableSimpleDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(TableSimple.TableSimpleDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				var table = new TableSimple();
				SetDungeonRoomFeature(table);

				return table;
			}
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

			TableSimpleDataRow row = new TableSimpleDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetDungeonRoomFeatureRow(this);

			return row.id;
		}
	}
}
