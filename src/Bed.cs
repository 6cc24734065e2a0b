/*
 * A 3x3 bed structure that picks one of four bed prefabs. Rooms with an area of 64 or less get a
 * single bed through the base placement. Larger rooms get a centred grid of beds that all share
 * one random rotation, and Place returns true for that case. Saving goes through the nested
 * DataRow.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public class Bed : RoomFeatureDungeon
    {
        /// <summary>
        /// The base constructor receives Bed_A_01, and ChoosePrefab then replaces it with a random
        /// pick.
        /// </summary>
        public Bed() : base("Library/Beds/Bed_A_01", RoomFeatureType.Structure)
        {
            var random = utility.NewRandom();
            this.prefab = ChoosePrefab(random);
            this.type = RoomFeatureType.Structure;
            this.sizex = 3;
            this.sizez = 3;
            this.sizey = 1;
            this.symbol = 'b';
        }
        public override bool Place(Random random, DungeonRoomModel room)
        {
            var area = room.width * room.length;
            // An 8x8 room (area 64) gets one bed, while an 8x9 room (area 72) gets a grid.
            if (area <= 64) return base.Place(random, room);

            PlaceMultiple(random, room);
            return true;
        }
        protected virtual string ChoosePrefab(Random random)
        {
            var beds = new List<string>();
            beds.Add("Library/Beds/Bed_A_01");
            beds.Add("Library/Beds/Bed_A_02");
            beds.Add("Library/Beds/Bed_A_03");
            beds.Add("Library/Beds/Bed_A_04");
            return beds.ChooseOne(random);
        }

        protected enum BedRotation
        {
            NorthToSouth = 0,
            WestToEast = -90,
            EastToWest = 90,
            SouthToNorth = 180
        }

        protected virtual void PlaceMultiple(Random random, DungeonRoomModel room)
        {
            // The enum values are y rotations in degrees, and this single choice is applied to
            // every bed in the grid.
            var bedRotation = (int)random.Choose(BedRotation.NorthToSouth, BedRotation.EastToWest, BedRotation.SouthToNorth, BedRotation.WestToEast);

            var getsFewerBeds = 2;
            // Example for a 12x11 room: 8/3 gives 2 columns and 9/3 gives 3 rows, so beds sit at x
            // 4 and 7, and z 2, 5 and 8, after (12-6)/2+1 and (11-9)/2+1.
            var horizontalBeds = (int)(room.width-4) / sizex;
            var verticalBeds = (int)(room.length-getsFewerBeds) / sizez;

            var occupiedWidth = horizontalBeds * sizex;
            var remainingSpace = ((int)room.width - occupiedWidth) / 2;
            var realStart = remainingSpace + sizex/2;
            var occupiedLength = verticalBeds * sizez;
            var remainingLengthSpace = ((int)room.length - occupiedLength) / 2;
            var realStartY = remainingLengthSpace + sizez / 2;
            for (var z = 0; z < verticalBeds; z++)
            {
                for (var x = 0; x < horizontalBeds; x++)
                {
                    // Each bed is a separate instance with its own random prefab, and its rotation
                    // is written to its worldTransform after placement.
                    var bed = (Bed)CreateNewInstanceFrom(random);
                    bed.prefab = ChoosePrefab(random);
                    bed.PlaceExactlyAt(random, room, realStart + x * sizex, 0, realStartY + z * sizez, false);
                    bed.worldTransform.rotation.y = bedRotation;
                }
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetDungeonRoomFeatureRow(this);
            return row.id;
        }
        public class DataRow : RoomFeatureDungeonDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var result = new Bed();
                SetDungeonRoomFeature(result);
                return result;
            }
        }
    }
}
