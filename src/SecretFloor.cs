/*
 * A flat, one-cell floor prop that the player can click to find a secret; once it has been
 * searched it is no longer clickable. Placement lays it on the floor as a thin slab with a random
 * yaw and random horizontal scale. Its save row reuses the shared room feature row.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class SecretFloor : RoomFeatureDungeon
	{
		public SecretFloor() : base("Library/Props/SecretFloor", RoomFeatureType.Prop)
		{
			prefab = "Library/Props/SecretFloor";
			hasBeenSearched = false;
			type = RoomFeatureType.Prop;
			symbol = 's';
			sizex = 1;
			sizey = 1;
			sizez = 1;
		}

		public override void ModifyPlacement (System.Random random, DungeonRoomModel room)
		{
			// A height scale of 0.1 keeps it a thin slab. The x and z scales are drawn separately.
			worldTransform.position.y = 0;
			worldTransform.rotation.y = utility.RandomRange(random, 1, 360);
			worldTransform.scale.x = utility.RandomRangePrecision(random, 1, 2, 10);
			worldTransform.scale.z = utility.RandomRangePrecision(random, 1, 2, 10);
			worldTransform.scale.y = 0.1f;
		}

		public override bool IsClickable() {
			return !hasBeenSearched;
		}

		protected override void OnClickInternal(SceneDungeon sceneDungeon) {
			// The base handler runs before the notice, and the searched flag is set last.
			base.OnClickInternal(sceneDungeon);
			Game.Instance.Notice("You found a secret!", false);
			hasBeenSearched = true;
		}

		public new class DataRow : RoomFeatureDungeonDataRow
		{
			public float[] OffsetXY;

			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(SecretFloor.DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				var feature = new SecretFloor();
				SetDungeonRoomFeature(feature);

				return feature;
			}
		}

		/// <summary>
		/// A feature already visited returns its earlier id instead of writing a second row.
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
