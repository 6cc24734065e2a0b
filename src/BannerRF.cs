/*
 * Defines a wall-prop banner that records a material path and a length in cells. The length is
 * int.MaxValue for a full-length banner, or otherwise 2 or 3 from a random roll. It sets the
 * Extents used when the banner is placed. The nested DataRow copies material and length to and
 * from saves, and BannerScript reads both fields at runtime to stretch the model.
 */
using Defiance;

namespace Archmage
{
    public class BannerRF : RoomFeatureDungeon
    {
        public string material;
        public int length;
        public BannerRF() { }
        public BannerRF(string materialPath, bool fullLength=true) : base("Library/WallCoverings/Banner", RoomFeatureType.WallProp)
        {
            var random = Defiance.utility.NewRandom(materialPath);

            // If the material cannot be loaded the constructor stops early, leaving material null,
            // length 0, Extents unchanged and isChimney unset.
            if (UnityEngine.Resources.Load<UnityEngine.Material>(materialPath) == null)
            {
                UnityEngine.Debug.LogError("Couldn't find material for banner at: " + materialPath);
                return;
            }
            material = materialPath;

            if(fullLength)
            {
                // int.MaxValue marks a banner that should span the room's height, and BannerScript
                // tests for exactly this value.
                length = int.MaxValue;
            }
            else
            {
                // A d10 roll of 5 or less gives a length of 2, and any higher roll gives 3.
                var smallBanner = (random.d10() <= 5);
                length = smallBanner ? 2 : 3;
            }

            var willFillSpace = length == int.MaxValue;
            Extents.x = 0.01f;
            // Full-length banners get float.MaxValue as their vertical extent, so height never
            // limits them, while a length-3 banner gets an extent of 3.
            Extents.y = willFillSpace ? float.MaxValue : length;
            Extents.z = 1f;

            isChimney = true;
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
            public string material;
            public int length;
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var result = new BannerRF();
                SetDungeonRoomFeature(result);
                return result;
            }
            public override void SetDungeonRoomFeatureRow(RoomFeatureDungeon roomFeatureDungeon)
            {
                // Base fields are copied first, then the banner's own material and length.
                base.SetDungeonRoomFeatureRow(roomFeatureDungeon);
                var roomFeature = (roomFeatureDungeon as BannerRF);
                this.material = roomFeature.material;
                this.length = roomFeature.length;
            }
            public override void SetDungeonRoomFeature(RoomFeatureDungeon roomFeatureDungeon)
            {
                // This mirrors SetDungeonRoomFeatureRow, writing the stored material and length
                // back onto the rebuilt banner.
                base.SetDungeonRoomFeature(roomFeatureDungeon);
                (roomFeatureDungeon as BannerRF).material = this.material;
                (roomFeatureDungeon as BannerRF).length = this.length;
            }
        }
    }
}
