/*
 * Places a stain on a dungeon wall, hung either from the ceiling or up from the floor, and saves
 * it. The constructor sets the map symbol and the phantom and chimney flags. CreateNewInstanceFrom
 * gives each copy its own OffsetXY pair. ModifyPlacement then chooses the ceiling or floor side
 * and scales the stain against the room height. CreateDataRow and DataRow.Extract carry OffsetXY
 * and placeAtCeiling across a save and load, on top of the fields the wall base row handles.
 */
using System;
using UnityEngine;

namespace Archmage
{
    public class LeakyWallStain : WallObject, ITextureGenParams
    {
        /// <summary>
        /// Two offset values for ITextureGenParams; CreateNewInstanceFrom replaces this default
        /// array with a new one, so copies made there do not share an array.
        /// </summary>
        public float[] OffsetXY { get; set; } = new float[2];
        public bool placeAtCeiling { get; set; }

        /// <summary>
        /// Used when loading; DataRow.Extract fills the fields afterwards.
        /// </summary>
        public LeakyWallStain() { }

        public LeakyWallStain(string _prefab)
            : base(_prefab, RoomFeatureType.WallProp)
        {
            symbol = 's';
            
            isPhantom = true;
            isPhantomButHonorsReservedSpace = true;
            isChimney = true;
        }

        public override void FinalizeFloorspaceCoordinates()
        {
            // intentionally do nothing (prevents bounds check where we can't spawn this)
        }

        public override void ModifyPlacement(System.Random random, DungeonRoomModel room)
        {
            // West-facing walls get a one-unit shift along x, the same shift PatchyWallStain
            // applies.
            if(facing == WallFacing.West)
            {
                worldTransform.position.x += 1;
            }

            placeAtCeiling = Defiance.utility.RandomBool(random);
            worldTransform.scale.z = Defiance.utility.RandomRangePrecision(random, 1f, 2f, 10);
            // The wider 0.7 to 1.2 vertical range applies only to a ceiling stain on the north
            // wall of an arched room; every other case uses 0.5 to 0.7.
            float minScale = (room.hasArchedCeiling && facing == WallFacing.North && placeAtCeiling) ? 0.7f : 0.5f;
            float maxScale = (room.hasArchedCeiling && facing == WallFacing.North && placeAtCeiling) ? 1.2f : 0.7f;
            // Tall rooms raise the upper bound by a tenth per unit above 10: height 15 gives 0.7 *
            // 1.5 = 1.05, or 1.2 * 1.5 = 1.8 in the arched case.
            if(room.height > 10)
            {
                maxScale *= 1 + (room.height - 10) / 10f;
            }

            float scaleY = Defiance.utility.RandomRangePrecision(random, minScale, maxScale, 100);
            worldTransform.scale.y = scaleY;
            // A ceiling stain is flipped 180 degrees about x and hung down from the room height by
            // its scaled extent, so height 10, Extents.y 1 and scaleY 0.6 give y 9.4; a floor
            // stain sits that same extent above the floor.
            if (placeAtCeiling)
            {
                worldTransform.rotation.x = 180;
                worldTransform.position.y = room.floorspace.GetRoomHeight() - Extents.y * scaleY;
            }
            else
            {
                worldTransform.position.y = Extents.y * scaleY;
            }
        }

        public override RoomFeatureDungeon CreateNewInstanceFrom(System.Random random)
        {
            // The base copy must implement ITextureGenParams or this cast throws. Both offsets are
            // drawn after the base copy from the same random stream, so reordering these draws
            // changes every later result.
            var instance = (ITextureGenParams) base.CreateNewInstanceFrom(random);
            var w = Defiance.utility.RandomRangePrecision(random, 0, 9999, 100);
            var z = Defiance.utility.RandomRangePrecision(random, 0, 9999, 100);
            instance.OffsetXY = new float[2] {w, z};
            return instance as RoomFeatureDungeon;
        }

        public new class DataRow : WallDataRow
        {
            public float[] OffsetXY;
            public bool placeAtCeiling;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Rebuilds the stain with the parameterless constructor, lets SetDungeonRoomFeature
            /// restore the shared wall fields, then sets the two stain fields.
            /// </summary>
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var extracted = new LeakyWallStain();
                SetDungeonRoomFeature(extracted);
                extracted.OffsetXY = OffsetXY;
                extracted.placeAtCeiling = placeAtCeiling;

                return extracted;
            }
        }

        public override ulong CreateDataRow()
        {
            // A stain already written in this save pass returns its existing row id, so each
            // object is written once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // object already saved, return reference
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            // The row is registered before its fields are filled, so any nested save that reaches
            // this object again finds it in visitedObjects.
            GameSaveSystem.SaveRow(row, this); // saves the row into the visited objects list

            // individual reference fills
            row.SetDungeonRoomFeatureRow(this);
            row.OffsetXY = OffsetXY;
            row.placeAtCeiling = placeAtCeiling;

            return row.id;
        }
    }
}
