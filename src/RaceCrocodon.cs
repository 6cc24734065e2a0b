/*
 * Defines the crocodon race, limited to bog environments, with short fixed names and spiders or
 * slimes as possible secondary races. Saving keeps only the population multiplier, and loading
 * builds a fresh RaceCrocodon from its data file and constructor.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
    /// <summary>
    /// A crocodon.
    /// </summary>
    [System.Serializable]
    public class RaceCrocodon : Race {
        
        /// <summary>
        /// Only Bog is set as an environment. inhabitableFeatures is not assigned here, so feature
        /// matches depend on the data file or the empty default.
        /// </summary>
        public RaceCrocodon() : base() {
            this.type = RaceType.Crocodon;
            
            this.inhabitableEnvironmentTypes = new List<BaseEnvironments>() {
                BaseEnvironments.Bog
            };

            this.preferredLocationFeatures = new List<string>() {
                EnvironmentTags.Abundant.ToSpacedString(),
                EnvironmentFeatures.Forest.ToSpacedString()
            };

        }
        
        public override string GetCharacterFirstName(System.Random random, bool isMale) {
            var options = new List<string> {
                "Fang",
                "Claw",
                "Tooth",
                "Scar"
            };

            return utility.ChooseOne(random, options);
        }
        
        /// <summary>
        /// Secondary picks are weighted by each race's populationMultiplier. If both are at 0 or
        /// below, the option list is empty and ChooseSecondaryRace returns null.
        /// </summary>
        protected override List<RaceType> GetSecondaryRaceTypes() {
            return new List<RaceType>() {
                RaceType.Spider,
                RaceType.Slime
            };
        }

        #region "Serialization"
        
        public override ulong CreateDataRow() {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this]; 
            
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseRaceRow(this);
            return row.id;
        }
        
        public class DataRow : RaceDataRow {

            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract() {
                var race = new RaceCrocodon();
                SetBaseRace(race);
                return race;
            }
        }

        #endregion
    }
}
