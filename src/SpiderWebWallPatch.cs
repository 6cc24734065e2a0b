/*
 * A phantom spider web stuck to a wall. It is placed at a random height, pushed slightly away from
 * its wall, and given a random spin and size. The protected parameterless constructor is what
 * Extract uses when loading: it builds an empty patch and then fills its fields from the row.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using DarkTonic.MasterAudio;

namespace Archmage
{
	public class SpiderWebWallPatch : RoomFeatureDungeon
	{
		[ForSerializationOnly]
		protected SpiderWebWallPatch() {}

		public SpiderWebWallPatch(string _prefab) : base(_prefab, RoomFeatureType.WallProp)
		{
			symbol = 's';
			isPhantom = true;
			modifyPlacement = true;
		}

		/// <summary>
		/// Left empty, so this feature finalizes no floorspace coordinates.
		/// </summary>
		public override void FinalizeFloorspaceCoordinates () {}

		public override void ModifyPlacement(System.Random random, DungeonRoomModel room)
		{
			// The height is a whole number drawn between 1 and the room height.
			int height = utility.RandomRange(random, 1, room.floorspace.GetRoomHeight());
			worldTransform.position.y = height;

			// North moves the patch along +z, West along -x, and every other facing along +x. With
			// no facing there is no offset.
			if (this.facing != WallFacing.None) {
				float offset = utility.RandomRangePrecision(random, 0.01f, 0.05f, 1000);

				if (this.facing == WallFacing.North) {
					worldTransform.position.z += offset;
				} else {
					worldTransform.position.x += (this.facing == WallFacing.West) ? -offset : offset;
				}
			}

			// Rotation changes only about x, and only the x and y scales are randomized.
			worldTransform.rotation.x = utility.RandomRange(random, 1, 360);
			worldTransform.scale.x = utility.RandomRangePrecision(random, 0.5f, 2.5f, 10);
			worldTransform.scale.y = utility.RandomRangePrecision(random, 0.5f, 2.5f, 10);
		}

		public new class DataRow : RoomFeatureDungeonDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(SpiderWebWallPatch.DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				var feature = new SpiderWebWallPatch();
				SetDungeonRoomFeature(feature);

				return feature;
			}
		}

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
