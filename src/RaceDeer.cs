/*
 * Defines deer as a non-monster race that takes no prisoners. It sets its turn timing, fill range
 * and names directly. Saving and loading follow the same row pattern as the other races, storing
 * only the population multiplier.
 */
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
    
    [System.Serializable]
    public class RaceDeer : Race {
        /// <summary>
        /// These values are assigned after the JSON load, so they win over the data file. The
        /// habitat lists, secondary races and first names are left to the loaded data and the base
        /// class.
        /// </summary>
        public RaceDeer() : base() {
            this.type = RaceType.Deer;
            // Seven days counted in hours.
            this.turnFrequency = WorldDate.hoursPerDay * 7;
            this.isMonster = false;
            this.takesPrisoners = false;

            this.fillPerTurnMin = 10;
            this.fillPerTurnMax = 20;
            this.maxFill = 100;

            this.name = "deer";
            this.namePlural = "deer";
            this.raceLethalityModifier = 0;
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
                var race = new RaceDeer();
                SetBaseRace(race);
                return race;
            }
        }

        #endregion
    }
}
