/*
 * A room object that can be searched, locked or trapped, and that holds an item, gold, a skill
 * test value, a feature type and a facing. It is saved through the nested DataRow. CreateDataRow
 * writes each object once and uses GameSaveSystem.visitedObjects to return the existing id on
 * repeat visits. Restoring takes two steps: DataRow.Extract rebuilds the plain fields, then
 * FillReference looks up the item by its saved id.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class RoomFeature : ISaveable {
        public bool hasBeenSearched;
        public bool isLocked;
        public bool trapped;
        public int imageNumber;
        public Item item;
        public int gold;
        public int skillTest;
        public FeatureType featureType;
        public WallFacing direction;

        /// <summary>
        /// Makes its own random source. Extract uses this constructor, and its object-initializer
        /// values then overwrite the defaults set by Init, including imageNumber.
        /// </summary>
        public RoomFeature() {
            System.Random random = utility.NewRandom();
            Init(random);
        }

        public RoomFeature(System.Random random, FeatureType _featureType) {
            Init(random);
            featureType = _featureType;
        }

        public RoomFeature(System.Random random, FeatureType _featureType, int _skillTest) {
            Init(random);
            featureType = _featureType;
            skillTest = _skillTest;
        }

        public RoomFeature(System.Random random, FeatureType _featureType, WallFacing direction) {
            Init(random);
            featureType = _featureType;
            this.direction = direction;
        }

        private void GetRandomImageNumber(System.Random random) {
            imageNumber = utility.RandomRange(random, 0, 1000);
        }

        /// <summary>
        /// Resets content state and picks an image number with utility.RandomRange(random, 0,
        /// 1000). It leaves isLocked, skillTest, featureType and direction untouched.
        /// </summary>
        public void Init(System.Random random) {
            imageNumber = utility.RandomRange(random, 0, 1000);
            hasBeenSearched = false;
            trapped = false;
            item = null;
            gold = 0;
        }

        public virtual ulong CreateDataRow() {
            // An object already visited in this save returns its earlier id, so it is written only
            // once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
                return GameSaveSystem.visitedObjects[this];
            }
            else {
                DataRow data = new DataRow();
                // The row is handed to SaveRow first, and its fields are filled on the same object
                // afterwards.
                GameSaveSystem.SaveRow(data, this);

                // With no item, itemID stays at its default of 0.
                if (item != null) data.itemID = item.CreateDataRow();
                data.hasBeenSearched = hasBeenSearched;
                data.isLocked = isLocked;
                data.trapped = trapped;
                data.imageNumber = imageNumber;
                data.gold = gold;
                data.skillTest = skillTest;
                // The enums are stored as ints and cast back in Extract.
                data.featureType = (int)featureType;
                data.direction = (int)direction;

                return data.id;
            }
        }

        public virtual void FillReference(BaseDataRow row) {
            DataRow data = row as DataRow;
            // The "as" cast yields null when the stored object is not an Item.
            item = GameSaveSystem.GetById(data.itemID) as Item;
        }

        public class DataRow : BaseDataRow {
            public ulong itemID;
            public bool hasBeenSearched;
            public bool isLocked;
            public bool trapped;
            public int imageNumber;
            public int gold;
            public int skillTest;
            public int featureType;
            public int direction;

            /// <summary>
            /// Runs after BaseDataRow's constructor, so the id and rowType set here replace the
            /// base values.
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Leaves item null; FillReference must run afterwards to restore it.
            /// </summary>
            public override ISaveable Extract() {
                RoomFeature roomFeature = new RoomFeature() {
                    hasBeenSearched = hasBeenSearched,
                    isLocked = isLocked,
                    trapped = trapped,
                    imageNumber = imageNumber,
                    gold = gold,
                    skillTest = skillTest,
                    featureType = (FeatureType)featureType,
                    direction = (WallFacing)direction
                };
                
                return roomFeature;
            }
        }
    }
}
