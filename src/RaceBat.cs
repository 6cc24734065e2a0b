/*
 * Defines the bat race. Its constructor replaces the loaded habitat and preference lists, and each
 * bat gets a first name from a fixed list. Saving keeps only the population multiplier, and
 * loading builds a fresh RaceBat from its data file and constructor.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
    /// <summary>
    /// A bat.
    /// </summary>
    [System.Serializable]
    public class RaceBat : Race {
        
        /// <summary>
        /// These assignments come after the base constructor's JSON load, so they override the
        /// file's values. Bats list no secondary races, so ChooseSecondaryRace gets an empty list
        /// and returns null.
        /// </summary>
        public RaceBat() : base() {
            type = RaceType.Bat;
            
            this.inhabitableEnvironmentTypes = new List<BaseEnvironments>() {
                BaseEnvironments.Grasslands,
                BaseEnvironments.Plains,
                BaseEnvironments.Bog
            };

            this.inhabitableFeatures = new List<EnvironmentFeatures>() {
                EnvironmentFeatures.Hill,
                EnvironmentFeatures.Mountain,
                EnvironmentFeatures.Forest
            };
            
            this.preferredLocationFeatures = new List<string>() {
                EnvironmentFeatures.Forest.ToSpacedString()
            };

        }

        /// <summary>
        /// Gender is ignored, and the name is drawn from twelve options using the caller's random
        /// source.
        /// </summary>
        public override string GetCharacterFirstName(System.Random random, bool isMale) {
            var options = new List<string> {
                "Fang",
                "Claw",
                "Scratch",
                "Screech",
                "Swoop",
                "Torn",
                "Swat",
                "Bite",
                "Tooth",
                "Scritch",
                "Scruff",
                "Scrape"
            };

            return utility.ChooseOne(random, options);
        }

        #region "Serialization"
        
        /// <summary>
        /// Returns the id already recorded for this object in the current save pass instead of
        /// writing a second row.
        /// </summary>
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
                var race = new RaceBat();
                SetBaseRace(race);
                return race;
            }
        }

        #endregion
    }
}
