/*
 * Defines the goatfish catches: a base species living only in swamp water, with weights of 4, 8 or
 * 12 and icon fish2, and three variants that need more skill and are worth more per pound. Each
 * class pairs with a nested save row: CreateDataRow writes a row for the fish, and the row's
 * Extract rebuilds the fish by constructing a new instance, reading no fields from the row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FishGoatfish : FishSpecies {
		public FishGoatfish() {
			name = "Goatfish";
			minSkill = 40;
			freshWater = false;
			saltWater = false;
			swampWater = true;
			possibleWeights = new List<int>() { 4, 8, 12 };
			valuePerPound = 8;
			icon = "fish2";
			cardimage = "fish/goatfish1";
		}
        public override ulong CreateDataRow()
        {
            // An instance already in visitedObjects gets its recorded id back, so a fish reached
            // twice gets one row instead of two.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            FishGoatfishDataRow row = new FishGoatfishDataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class FishGoatfishDataRow : BaseDataRow {
            public FishGoatfishDataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(FishGoatfishDataRow).ToString();
			}
            public override ISaveable Extract()
            {
                // Species values all come from the constructor, so changing them there changes
                // every restored goatfish as well.
                return new FishGoatfish();
            }
        }
	}

    public class FishGoatfishBighead : FishGoatfish {
            /// <summary>
            /// FishGoatfish's constructor runs first, so habitat, weights and icon are inherited;
            /// this one replaces only name, skill, value per pound and card image.
            /// </summary>
            public FishGoatfishBighead() {
                name = "Bighead Goatfish";
                minSkill = 50;
                valuePerPound = 9;
                cardimage = "fish/goatfish2";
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
        public class DataRow : FishGoatfish.FishGoatfishDataRow {
            /// <summary>
            /// The base row constructor runs first and sets id and rowType; this one assigns both
            /// again, so rowType ends as "Archmage.FishGoatfishBighead+DataRow", naming the nested
            /// class rather than the base row.
            /// </summary>
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishGoatfishBighead();
            }
        }
        }

    public class FishGoatfishBrown : FishGoatfish {
            public FishGoatfishBrown() {
                name = "Brown Goatfish";
                minSkill = 60;
                valuePerPound = 10;
                cardimage = "fish/goatfish2";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            // The override makes the row written this class's own DataRow; the base version would
            // write a FishGoatfishDataRow, whose Extract returns a plain goatfish.
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class DataRow : FishGoatfish.FishGoatfishDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishGoatfishBrown();
            }
        }
        }

    public class FishGoatfishSpeckled : FishGoatfish {
            public FishGoatfishSpeckled() {
                name = "Speckled Goatfish";
                // The top goatfish step: minSkill rises 40, 50, 60, 70 across the four classes.
                minSkill = 70;
                valuePerPound = 12;
                cardimage = "fish/goatfish3";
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
        public class DataRow : FishGoatfish.FishGoatfishDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishGoatfishSpeckled();
            }
        }
        }
}
