/*
 * Defines the saltwater Perca fish species and four variants. FishPerca's constructor sets every
 * species field. Each variant runs that constructor first, then replaces the name, minimum skill,
 * value per pound and card image, so it keeps the water flags, weight list and icon. Each class
 * pairs CreateDataRow with a nested row class whose Extract builds a new instance of that same
 * class. These methods copy no field values into or out of the row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FishPerca : FishSpecies {
		public FishPerca() {
			name = "Green Perca";
			minSkill = 100;
			freshWater = false;
			saltWater = true;
			swampWater = false;
			// These are the candidate weights. No variant below reassigns this list, so all four
			// inherit it unchanged.
			possibleWeights = new List<int>() { 20, 40, 60 };
			valuePerPound = 40;
			icon = "fish5";
			cardimage = "fish/perca1";
		}
        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for this object instead of building a second row for
            // it.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            FishPercaDataRow row = new FishPercaDataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class FishPercaDataRow : BaseDataRow {
            public FishPercaDataRow()
			{
				// BaseDataRow's constructor runs before this; these lines give the row a fresh id
				// and record this class's type name in rowType.
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(FishPercaDataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishPerca();
            }
        }
	}

    public class FishPercaRed : FishPerca {
            /// <summary>
            /// Minimum skill climbs across the family: Green 100, Red 110, Purple 130, Bronze 150,
            /// Gold 170. Value per pound goes 40, 45, 48, 55, 100 in the same order.
            /// </summary>
            public FishPercaRed() {
                name = "Red Perca";
                minSkill = 110;
                valuePerPound = 45;
                cardimage = "fish/perca2";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        /// <summary>
        /// FishPercaDataRow's constructor runs first and already assigns an id and rowType. This
        /// constructor then draws another id and overwrites both, so rowType names this variant's
        /// own row class.
        /// </summary>
        public class DataRow : FishPerca.FishPercaDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                // Returns a plain FishPercaRed built by its constructor; like the other Extract
                // methods here, it takes nothing from the row.
                return new FishPercaRed();
            }
        }
        }
    
    public class FishPercaPurple : FishPerca {
            public FishPercaPurple() {
                name = "Purple Perca";
                minSkill = 130;
                valuePerPound = 48;
                cardimage = "fish/perca3";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class DataRow : FishPerca.FishPercaDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishPercaPurple();
            }
        }
        }
    public class FishPercaBronze : FishPerca {
            public FishPercaBronze() {
                name = "Bronze Perca";
                minSkill = 150;
                valuePerPound = 55;
                // Purple, Bronze and Gold all set the same perca3 card image.
                cardimage = "fish/perca3";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class DataRow : FishPerca.FishPercaDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishPercaBronze();
            }
        }
        }
    public class FishPercaGold : FishPerca {
            public FishPercaGold() {
                name = "Golden Perca";
                minSkill = 170;
                valuePerPound = 100;
                cardimage = "fish/perca3";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class DataRow : FishPerca.FishPercaDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishPercaGold();
            }
        }
        }
}
