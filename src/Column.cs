/*
 * Places 1x1 column structures whose prefab path ends with the room height, so a height-6 room
 * uses "Library/Columns/Column1x6". Rooms under 64 in area get none and Place returns false. Rooms
 * up to 100 get one column near the centre, and larger rooms get a grid with spacing drawn at
 * random. Each column may be turned 90 degrees either way, which swaps its footprint.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Column : RoomFeatureDungeon
    {
        public Column() : base("Library/Columns/Column1x", RoomFeatureType.Structure)
        {
            this.prefab = "Library/Columns/Column1x";
            this.type = RoomFeatureType.Structure;
            this.sizex = 1;
            this.sizez = 1;
            this.sizey = 1;
            this.symbol = 'C';
        }

        public override bool Place(Random random, DungeonRoomModel room)
        {
            // The height is appended on every call to Place.
            prefab += room.height;

            var collumns = room.width * room.length;
            // A 7x9 room (63) gets none, a 10x10 room gets one column, and a 10x11 room gets a
            // grid.
            if (collumns < 8 * 8) return false;
            if (collumns <= 10 * 10) PlaceSingleColumn(random, room);
            else PlaceMultipleColumns(random, room);
            return true;
        }

        protected void PlaceSingleColumn(Random random, DungeonRoomModel room)
        {
            // With sizex 1, sizex/2 is 0, so a width-10 room draws x from RandomRange(4, 6) around
            // the centre.
            var xMin = (int)room.width / 2 - sizex/2 - 1;
            var xMax = (int)room.width / 2 + sizex/2 + 1;
            var zMin = (int)room.length / 2 - sizez/2 - 1;
            var zMax = (int)room.length / 2 - sizez/2 + 1;
            PlaceColumn(random, room, random.RandomRange(xMin, xMax), random.RandomRange(zMin, zMax));
        }

        protected void PlaceMultipleColumns(Random random, DungeonRoomModel room)
        {
            var collumnGrainx = random.RandomRange(4, 6);
            var collumnGrainy = random.RandomRange(4, 6);
            // The column count per axis is the room size divided by the spacing, truncated: width
            // 14 with spacing 5 gives 2 columns at x 2 and 7.
            var fullVertical = (int)(room.width / collumnGrainx);
            var fullHorizontal = (int)(room.length / collumnGrainy);
            // Rows start one full spacing in along z, so spacing 5 puts rows at z 5, 10 and so on.
            for (var y = 0; y < fullHorizontal; y++)
            {
                for (var x = 0; x < fullVertical; x++)
                {
                    // Each column is a fresh instance, so its rotation and footprint swap stay its
                    // own.
                    var grouping = (Column)CreateNewInstanceFrom(random);
                    // Each row puts a column every spacing along x, starting half a spacing in.
                    grouping.PlaceColumn(random, room, collumnGrainx/2 + (collumnGrainx * x), collumnGrainy + (collumnGrainy * y));
                }
            }
        }

        protected void PlaceColumn(Random random, DungeonRoomModel room, int _x, int _z)
        {
            this.x = _x;
            this.z = _z;
            // A d10 roll of 3 or less sets 90 degrees, and the sign flip then gives +90 or -90; a
            // rotation of 0 stays 0.
            if (random.d10() <= 3) this.worldTransform.rotation.y = 90;
            this.worldTransform.rotation.y *= random.Choose(1, -1);
            // At ±90 the x and z sizes trade places so the footprint follows the turn, which
            // matters only for columns that are not square.
            if (this.worldTransform.rotation.y >= 90 || this.worldTransform.rotation.y <= -90)
            {
                var tempsize = this.sizez;
                this.sizez = this.sizex;
                this.sizex = tempsize;
            }
            // The column is added as a non-structure, and its world x and z are then set from the
            // grid cell through TranslateX and TranslateZ.
            room.AddRoomFeature(random, this, isStructure: false);

            this.worldTransform.position.x = room.TranslateX(x);
            this.worldTransform.position.z = room.TranslateZ(z);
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
                var result = new Column();
                SetDungeonRoomFeature(result);
                return result;
            }
        }
    }
}
