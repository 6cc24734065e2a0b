/*
 * A 1x1 wall prop that shows one of ten blood-stain prefabs. Each new instance draws its prefab
 * from the shared static list. ModifyPlacement then gives it a random height on the wall, a random
 * spin and an uneven random size. Saving goes through a WallDataRow subclass.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public class BloodStainWall : WallObject
    { 
        /// <summary>
        /// This list is filled once by the static constructor and shared by every instance.
        /// </summary>
        protected static List<string> options;
        static BloodStainWall()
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
        /// Blood 1 is only the starting prefab, since CreateNewInstanceFrom replaces it with a
        /// random pick.
        /// </summary>
        public BloodStainWall() : base("Library/WallCoverings/Blood 1", RoomFeatureType.WallProp)
        {
            this.symbol = 'b';
            this.sizex = 1;
            this.sizey = 1;
            this.sizez = 1;
        }
        public override void ModifyPlacement(Random random, DungeonRoomModel room)
        {
            var min = 0.05f;
            var max = 1.5f;
            // The stain's height is drawn between 0.05 and 1.5 with precision argument 10.
            this.worldTransform.position.y = random.RandomRangePrecision(min, max, 10);
            this.worldTransform.rotation.z = random.RandomRange(1, 360);
            // Width and height scales are drawn separately in 0.5 to 2.5, so stains vary in both
            // size and proportion.
            this.worldTransform.scale.x = random.RandomRangePrecision(0.5f, 2.5f, 10);
            this.worldTransform.scale.y = random.RandomRangePrecision(0.5f, 2.5f, 10);
        }
        public override RoomFeatureDungeon CreateNewInstanceFrom(Random random)
        {
            // The pick is stored on this object before the base copy is made, so the template's
            // prefab also changes with each call.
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
        public class DataRow : WallDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var result = new BloodStainWall();
                SetDungeonRoomFeature(result);
                return result;
            }
        }
    }
}
