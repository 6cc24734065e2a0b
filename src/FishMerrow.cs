/*
 * Defines the merrow catches: a fresh-water base species weighing 1, 2 or 3 with icon fish0, and
 * two variants with higher minSkill and value per pound that keep the base habitat, weights and
 * icon. Each class writes its own nested row in CreateDataRow, and that row's Extract returns a
 * newly constructed fish of the same class.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FishMerrow : FishSpecies {
		public FishMerrow() {
			name = "Silver Merrow";
			minSkill = 10;
			freshWater = true;
			saltWater = false;
			swampWater = false;
			possibleWeights = new List<int>() { 1, 2, 3 };
			valuePerPound = 4;
			icon = "fish0";
			cardimage = "fish/merrow1";
		}
        public override ulong CreateDataRow()
        {
            // The visitedObjects check returns the id already held for this instance, so it is not
            // given a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            FishMerrowDataRow row = new FishMerrowDataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class FishMerrowDataRow : BaseDataRow {
            public FishMerrowDataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(FishMerrowDataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishMerrow();
            }
        }
	}

    public class FishMerrowGray : FishMerrow {
            /// <summary>
            /// Skill rises 10, 20, 30 from silver to gray to redfin, and value per pound 4, 5, 6.
            /// </summary>
            public FishMerrowGray() {
                name = "Gray Merrow";
                minSkill = 20;
                valuePerPound = 5;
                cardimage = "fish/merrow2";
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
        public class DataRow : FishMerrow.FishMerrowDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				// Assigned after the base row constructor has set it, so the stored rowType names
				// this nested DataRow.
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishMerrowGray();
            }
        }
        }

    public class FishMerrowRedfin : FishMerrow {
            public FishMerrowRedfin() {
                name = "Redfin Merrow";
                minSkill = 30;
                valuePerPound = 6;
                cardimage = "fish/merrow3";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            // Uses this class's nested DataRow; a row of the base class would restore a Silver
            // Merrow instead.
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class DataRow : FishMerrow.FishMerrowDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishMerrowRedfin();
            }
        }
        }
}
