/*
 * A phantom 1x1 floor prop that shows one of ten blood-stain prefabs. Each new instance takes its
 * prefab from the shared static list. ModifyPlacement then lays it just above the floor with a
 * random spin and an uneven random size. Saving goes through the nested DataRow.
 */
using Defiance;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class BloodStainFloor : RoomFeatureDungeon
    {
        /// <summary>
        /// The static constructor fills this list once for the type; BloodStainWall keeps its own
        /// list of the same paths.
        /// </summary>
        protected static List<string> options;
        static BloodStainFloor()
        {
            options = new List<string>();
            options.Add("Library/WallCoverings/Blood 1");
            options.Add("Library/WallCoverings/Blood 2");
            options.Add("Library/WallCoverings/Blood 3");
            options.Add("Library/WallCoverings/Blood 4");
            options.Add("Library/WallCoverings/Blood 5");
            options.Add("Library/WallCoverings/Blood 6");
            options.Add("Library/WallCoverings/Blood 7");
            options.Add("Library/WallCoverings/Blood 8");
            options.Add("Library/WallCoverings/Blood 9");
            options.Add("Library/WallCoverings/Blood 10");
        }
        /// <summary>
        /// The prefab starts empty and is filled in by CreateNewInstanceFrom.
        /// </summary>
        public BloodStainFloor() : base("", RoomFeatureType.Prop)
        {
            this.type = RoomFeatureType.Prop;
            this.symbol = 'b';
            this.sizex = 1;
            this.sizey = 1;
            this.sizez = 1;
            this.isPhantom = true;
        }

        public override void ModifyPlacement(Random random, DungeonRoomModel room)
        {
            // The stain is lifted 0.01 above the floor, tilted -90 degrees about x, and given no y
            // rotation.
            this.worldTransform.position.y = 0.01f;
            this.worldTransform.rotation.y = 0.0f;
            this.worldTransform.rotation.x = -90f;
            // The spin about z comes from RandomRange(1, 360). The x and y scales are drawn
            // separately in 0.5 to 2.5, so a stain can be stretched unevenly.
            this.worldTransform.rotation.z = random.RandomRange(1, 360);
            this.worldTransform.scale.x = random.RandomRangePrecision(0.5f, 2.5f, 10);
            this.worldTransform.scale.y = random.RandomRangePrecision(0.5f, 2.5f, 10);
        }

        public override RoomFeatureDungeon CreateNewInstanceFrom(Random random)
        {
            // The pick is written to this object's own prefab before the base call runs, so the
            // template's prefab changes on every call too.
            prefab = options.ChooseOne(random);
            return base.CreateNewInstanceFrom(random);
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
                var result = new BloodStainFloor();
                SetDungeonRoomFeature(result);
                return result;
            }
        }
    }
}
