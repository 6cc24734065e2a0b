/*
 * Defines the narp catches: a swamp-water base species weighing 5, 10 or 15 with icon fish3 and
 * value 30 per pound, plus two higher-skill variants. Constructors chain from FishNarp, so the
 * variants keep its habitat, weights and icon; each class saves through a nested row whose Extract
 * constructs that same class again.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class FishNarp : FishSpecies {
		public FishNarp() {
			name = "Swamp Narp";
			minSkill = 60;
			freshWater = false;
			saltWater = false;
			swampWater = true;
			possibleWeights = new List<int>() { 5, 10, 15 };
			valuePerPound = 30;
			icon = "fish3";
			cardimage = "fish/narp1";
		}
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // Returns the existing id for an instance already recorded in visitedObjects
                // instead of making a new row.
                return GameSaveSystem.visitedObjects[this];
            }
            FishNarpDataRow row = new FishNarpDataRow();
            GameSaveSystem.SaveRow(row, this);

            return row.id;
        }
        public class FishNarpDataRow : BaseDataRow {
            public FishNarpDataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(FishNarpDataRow).ToString();
			}
            public override ISaveable Extract()
            {
                // The fish comes back with its constructor's values only; nothing is copied from
                // the row.
                return new FishNarp();
            }
        }
	}

    public class FishNarpYellowFin : FishNarp {
            /// <summary>
            /// Requires skill 70 and is worth 40 per pound, against 60 and 30 for the base narp.
            /// </summary>
            public FishNarpYellowFin() {
                name = "Yellowfin Narp";
                minSkill = 70;
                valuePerPound = 40;
                cardimage = "fish/narp2";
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
        public class DataRow : FishNarp.FishNarpDataRow {
            public DataRow()
			{
				// Runs after FishNarpDataRow's constructor, so id and rowType end with this
				// class's values; rowType becomes "Archmage.FishNarpYellowFin+DataRow".
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishNarpYellowFin();
            }
        }
        }

    public class FishNarpBigmouth : FishNarp {
            /// <summary>
            /// Shares card image fish/narp2 with the yellowfin; only name, skill 85 and value 50
            /// set it apart.
            /// </summary>
            public FishNarpBigmouth() {
                name = "Bigmouth Narp";
                minSkill = 85;
                valuePerPound = 50;
                cardimage = "fish/narp2";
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
        public class DataRow : FishNarp.FishNarpDataRow {
            public DataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                return new FishNarpBigmouth();
            }
        }
        }
}
