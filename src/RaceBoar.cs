/*
 * Defines the boar race. Its constructor replaces the loaded habitat and preference lists, and its
 * names come from a three-entry list regardless of gender. Saving keeps only the population
 * multiplier, and loading builds a fresh RaceBoar from its data file and constructor.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
    /// <summary>
    /// A Boar.
    /// </summary>
    [System.Serializable]
    public class RaceBoar : Race {

        /// <summary>
        /// These lists override the JSON values. With five environments and three features, a
        /// Desert location with no features qualifies, and so does any location with a Hill.
        /// </summary>
        public RaceBoar() : base() {
            this.type = RaceType.Boar;
            
            this.inhabitableEnvironmentTypes = new List<BaseEnvironments>() {
                BaseEnvironments.Desert,
                BaseEnvironments.Grasslands,
                BaseEnvironments.Plains,
                BaseEnvironments.Bog,
                BaseEnvironments.Tundra
            };

            this.inhabitableFeatures = new List<EnvironmentFeatures>() {
                EnvironmentFeatures.Hill,
                EnvironmentFeatures.Mountain,
                EnvironmentFeatures.Forest
            };
            
            this.preferredLocationFeatures = new List<string>() {
                EnvironmentTags.Abundant.ToSpacedString(),
                EnvironmentFeatures.Forest.ToSpacedString()
            };

        }
        
        /// <summary>
        /// Gender is ignored, and one of three names is picked with the supplied random source.
        /// </summary>
        public override string GetCharacterFirstName(System.Random random, bool isMale) {
            var options = new List<string> {
                "Screech",
                "Scruff",
                "Scrape"
            };

            return utility.ChooseOne(random, options);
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
        
        /// <summary>
        /// Extract goes through the RaceBoar constructor, so every field except the population
        /// multiplier comes from the data file and the constructor.
        /// </summary>
        public class DataRow : RaceDataRow {

            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract() {
                var race = new RaceBoar();
                SetBaseRace(race);
                return race;
            }
        }

        #endregion
    }
}
