/*
 * Defines the Silverfin freshwater fish and two rarer subclasses, each of which sets its catch
 * data in its constructor and saves itself as a row that records only which class it is. Each
 * CreateDataRow first checks visitedObjects and returns the id already recorded for this object,
 * so a fish reached twice in one save is written once. Otherwise it builds a row, whose
 * constructor draws the next id, and passes the row and the fish to SaveRow. Loading calls Extract
 * on the row, which builds a fresh fish whose constructor restores every field, so no field values
 * are stored.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FishSilverfin : FishSpecies {
		public FishSilverfin() {
			name = "Silverfin";
			minSkill = 30;
			freshWater = true;
			saltWater = false;
			swampWater = false;
			// Each Silverfin's weight is picked from these three values.
			possibleWeights = new List<int>() { 2, 4, 6 };
			valuePerPound = 6;
			icon = "fish1";
			cardimage = "fish/silverfin1";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            // The row takes its id in its constructor, so the id returned below is the one SaveRow
            // receives with the row.
            FishSilverfinDataRow row = new FishSilverfinDataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class FishSilverfinDataRow : BaseDataRow {
            public FishSilverfinDataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(FishSilverfinDataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishSilverfin();
            }
        }
	}

    /// <summary>
    /// The base constructor runs first, so the water flags, weights and icon are kept, and only the
    /// name, skill, price and card image change.
    /// </summary>
    public class FishSilverfinBrilliant : FishSilverfin {
            public FishSilverfinBrilliant() {
                name = "Brilliant Silverfin";
                minSkill = 40;
                valuePerPound = 8;
                cardimage = "fish/silverfin2";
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
        /// The base row constructor runs first and draws an id too; this constructor then replaces
        /// the id and rowType, so the row is saved under this nested type's name and Extract
        /// rebuilds the brilliant variant.
        /// </summary>
        public class DataRow : FishSilverfin.FishSilverfinDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishSilverfinBrilliant();
            }
        }
        }

    public class FishSilverfinRainbow : FishSilverfin {
            public FishSilverfinRainbow() {
                name = "Rainbow Silverfin";
                minSkill = 60;
                valuePerPound = 12;
                cardimage = "fish/silverfin3";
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
        /// As with the brilliant variant, the inherited constructor's id and type name are
        /// overwritten here, so loading returns a Rainbow Silverfin.
        /// </summary>
        public class DataRow : FishSilverfin.FishSilverfinDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishSilverfinRainbow();
            }
        }
        }
}
