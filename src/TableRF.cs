/*
 * A table prop three cells wide and long and two high that can be filled with other features.
 * Chairs placed for it get their position and yaw jittered. Its save row extends the fillable row,
 * and subclasses replace it with their own row type.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class TableRF : FillableRoomFeatureDungeon
	{
		public TableRF() : base("Library/Props/Table_Nice", RoomFeatureType.Prop)
		{
			prefab = "Library/Props/Table_Nice";
			type = RoomFeatureType.Prop;
			sizex = 3;
			sizez = 3;
			sizey = 2;
			symbol = 't';
		}

		/// <summary>
		/// Fudge is applied with 30 on x and z. The value from FudgeRotationY is added to the
		/// current yaw rather than replacing it.
		/// </summary>
		protected virtual void OnChairPlaced(System.Random random, RoomFeatureDungeon chair)
		{
			chair.worldTransform.position.x = this.Fudge(random, chair.worldTransform.position.x, 30);
			chair.worldTransform.position.z = this.Fudge(random, chair.worldTransform.position.z, 30);
			chair.worldTransform.rotation.y += FudgeRotationY(random, (int)chair.worldTransform.rotation.y);
		}

		public new class DataRow : AbstractFillableRoomDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(TableRF.DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				var table = new TableRF();
				SetDungeonRoomFeature(table);

				return table;
			}
		}

		/// <summary>
		/// A table already visited returns its earlier id.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetDungeonRoomFeatureRow(this);

			return row.id;
		}
	}
}
