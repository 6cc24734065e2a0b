/*
 * A floor stain that gets its own OffsetXY pair, a small lift off the floor, a random turn and a
 * random size, and saves the pair with its row. CreateNewInstanceFrom draws the offsets for each
 * copy and ModifyPlacement sets the transform. CreateDataRow and DataRow.Extract carry OffsetXY
 * across a save and load.
 */
using System;
using UnityEngine;

namespace Archmage
{
    public class PatchyFloorStain : RoomFeatureDungeon, ITextureGenParams
    {
        public float[] OffsetXY { get; set; } = new float[2];

        public PatchyFloorStain() { }

        public PatchyFloorStain(string _prefab)
            : base(_prefab, RoomFeatureType.Prop)
        {
            symbol = 's';

            isPhantom = true;
        }

        public override void ModifyPlacement(System.Random random, DungeonRoomModel room)
        {
            // Stop z-fighting
            worldTransform.position.y += Defiance.utility.RandomRangePrecision(random, 0.01f, 0.05f, 1000);

            // Random Rotation
            worldTransform.rotation.y = Defiance.utility.RandomRange(random, 1, 360);

            // Random Scale (1 is ~3 feet)
            worldTransform.scale.x = Defiance.utility.RandomRangePrecision(random, 0.5f, 2.5f, 10);
            // Only x and y are scaled here; z keeps what the base gave it.
            worldTransform.scale.y = Defiance.utility.RandomRangePrecision(random, 0.5f, 2.5f, 10);
        }

        public override RoomFeatureDungeon CreateNewInstanceFrom(System.Random random)
        {
            // The base copy must implement ITextureGenParams or this cast throws. Both offsets
            // come from the same random stream right after the base copy, so changing the draw
            // order shifts every later random result.
            var instance = (ITextureGenParams)base.CreateNewInstanceFrom(random);
            var w = Defiance.utility.RandomRangePrecision(random, 0, 9999, 100);
            var z = Defiance.utility.RandomRangePrecision(random, 0, 9999, 100);
            instance.OffsetXY = new float[2] { w, z };
            return instance as RoomFeatureDungeon;
        }

        public new class DataRow : RoomFeatureDungeonDataRow
        {
            public float[] OffsetXY;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Rebuilt with the parameterless constructor; SetDungeonRoomFeature restores the
                // base feature fields, then the offsets are set.
                var extracted = new PatchyFloorStain();
                SetDungeonRoomFeature(extracted);
                extracted.OffsetXY = OffsetXY;

                return extracted;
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

            // individual reference fills
            row.SetDungeonRoomFeatureRow(this);
            // The row shares this instance's OffsetXY array rather than copying it.
            row.OffsetXY = OffsetXY;

            return row.id;
        }
    }
}
