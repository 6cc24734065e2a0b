/*
 * A wall stain with its own OffsetXY pair, pushed a small random distance off its wall and given a
 * random turn and size. The constructor runs Init to set the symbol and the phantom and chimney
 * flags. CreateNewInstanceFrom draws OffsetXY for each copy, and ModifyPlacement places it. Unlike
 * the other stains, OffsetXY is carried by the DataRow overrides of SetDungeonRoomFeatureRow and
 * SetDungeonRoomFeature, so CreateDataRow and Extract only call those.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class PatchyWallStain : WallObject, ITextureGenParams
    {
        public float[] OffsetXY { get; set; } = new float[2];

        /// <summary>
        /// Used by DataRow.Extract when loading; Init does not run for this constructor.
        /// </summary>
        public PatchyWallStain() { }

        public PatchyWallStain(string _prefab)
            : base(_prefab, RoomFeatureType.WallProp)
        {
			Init();
        }

		private void Init()
		{
			symbol = 's';
			isPhantom = true;
			isPhantomButHonorsReservedSpace = true;
            isChimney = true;   // allow the stain to spawn against the wall, apply ceiling height as an offset, treat it as a hole-in-the-wall chimney
        }

		public override void FinalizeFloorspaceCoordinates()
		{
			// intentionally do nothing (prevents bounds check where we can't spawn this)
		}

		public override void ModifyPlacement(System.Random random, DungeonRoomModel room)
        {
            // West walls get a one-unit x shift, as in LeakyWallStain.
            if (facing == WallFacing.West)
            {
                worldTransform.position.x += 1;
            }

            // Raises the height to at least the inherited y value and never lowers it.
            worldTransform.position.y = Mathf.Max(worldTransform.position.y, y);

            // A facing of None has no wall, so no offset is applied.
            if (facing != WallFacing.None)
            {
                // The 0.01 to 0.05 offset moves the stain off the wall: north walls along +z, west
                // walls along -x, and any other facing along +x.
                var offset = Defiance.utility.RandomRangePrecision(random, 0.01f, 0.05f, 1000);
                if(facing == WallFacing.North)
                {
                    worldTransform.position.z += offset;
                }
                else
                {
                    worldTransform.position.x += offset * (facing == WallFacing.West ? -1 : 1);
                }
            }            

            // Random Rotation
            worldTransform.rotation.x = Defiance.utility.RandomRange(random, 1, 360);

            // Random Scale (1 is ~3 feet)
            worldTransform.scale.x = Defiance.utility.RandomRangePrecision(random, 0.5f, 2.5f, 10);
            // Rotation is about x, and only x and y are scaled; z scale is left alone.
            worldTransform.scale.y = Defiance.utility.RandomRangePrecision(random, 0.5f, 2.5f, 10);
        }

        public override RoomFeatureDungeon CreateNewInstanceFrom(System.Random random)
        {
            // The cast needs the base copy to implement ITextureGenParams; the offsets are drawn
            // right after it from the same random stream.
            var instance = (ITextureGenParams)base.CreateNewInstanceFrom(random);
            var w = Defiance.utility.RandomRangePrecision(random, 0, 9999, 100);
            var z = Defiance.utility.RandomRangePrecision(random, 0, 9999, 100);
            instance.OffsetXY = new float[2] { w, z };
            return instance as RoomFeatureDungeon;
        }

        public new class DataRow : WallDataRow
        {
            public float[] OffsetXY;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var extracted = new PatchyWallStain();
                SetDungeonRoomFeature(extracted);

                return extracted;
            }

            /// <summary>
            /// Saving copies OffsetXY through this override, so CreateDataRow needs no separate
            /// field copy; the cast throws if the feature is not a PatchyWallStain.
            /// </summary>
            public override void SetDungeonRoomFeatureRow(RoomFeatureDungeon roomFeatureDungeon)
            {
                base.SetDungeonRoomFeatureRow(roomFeatureDungeon);

                var lws = (PatchyWallStain)roomFeatureDungeon;
                OffsetXY = lws.OffsetXY;
            }
            /// <summary>
            /// Loading mirrors saving: base fields first, then OffsetXY, which is why Extract only
            /// calls this.
            /// </summary>
            public override void SetDungeonRoomFeature(RoomFeatureDungeon roomFeatureDungeon)
            {
                base.SetDungeonRoomFeature(roomFeatureDungeon);

                var lws = (PatchyWallStain)roomFeatureDungeon;
                lws.OffsetXY = OffsetXY;
            }
        }

        public override ulong CreateDataRow()
        {
            // Already saved in this pass, so return the existing row id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // object already saved, return reference
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this); // saves the row into the visited objects list

            // SaveRow comes first so the row is in visitedObjects before its fields are filled.
            row.SetDungeonRoomFeatureRow(this);

            return row.id;
        }
    }
}
