/*
 * Defines the saltwater Tragen fish species and three variants that share its water flags, weight
 * list and icon. FishTragen's constructor sets every species field. Each variant then overrides
 * only the name, minimum skill, value per pound and card image. Saving writes a per-class row that
 * holds an id and a type name. Extract answers with a new instance of the matching class, built by
 * its constructor.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FishTragen : FishSpecies {
		public FishTragen() {
			name = "Blue Tragen";
			// This is the lowest threshold of the family; the variants step up to 90, 100 and 120.
			// Value per pound rises 20, 22, 25, 30 in the same order.
			minSkill = 80;
			freshWater = false;
			saltWater = true;
			swampWater = false;
			possibleWeights = new List<int>() { 20, 40, 60 };
			valuePerPound = 20;
			icon = "fish4";
			cardimage = "fish/tragen1";
		}
        public override ulong CreateDataRow()
        {
            // If this object already has an entry in visitedObjects, its stored id is reused and
            // no new row is built.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            FishTragenDataRow row = new FishTragenDataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class FishTragenDataRow : BaseDataRow {
            public FishTragenDataRow()
			{
				// These set the id and the type name for the base Tragen row; the variant rows
				// below derive from this class.
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(FishTragenDataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishTragen();
            }
        }
	}

    public class FishTragenOrange : FishTragen {
            public FishTragenOrange() {
                name = "Orange Tragen";
                minSkill = 90;
                valuePerPound = 22;
                cardimage = "fish/tragen2";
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
        /// FishTragenDataRow's constructor runs first and assigns an id and rowType. This
        /// constructor replaces both, so the row records this variant's class name and its newest
        /// id.
        /// </summary>
        public class DataRow : FishTragen.FishTragenDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                // Only the type of the row matters here: the returned fish carries the constructor
                // values, not anything stored in the row.
                return new FishTragenOrange();
            }
        }
        }
    public class FishTragenRed : FishTragen {
            public FishTragenRed() {
                name = "Red Tragen";
                minSkill = 100;
                valuePerPound = 25;
                cardimage = "fish/tragen3";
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
        public class DataRow : FishTragen.FishTragenDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishTragenRed();
            }
        }
        }
    public class FishTragenBlacktip : FishTragen {
            public FishTragenBlacktip() {
                name = "Blacktip Tragen";
                minSkill = 120;
                valuePerPound = 30;
                // Red and Blacktip both set the tragen3 card image.
                cardimage = "fish/tragen3";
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
        public class DataRow : FishTragen.FishTragenDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishTragenBlacktip();
            }
        }
        }
}
