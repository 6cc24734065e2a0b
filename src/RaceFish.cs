/*
 * Defines fish races whose display names come from a FishSpecies. For example, a species named
 * "trout" gives "trout fish" as both the singular and the plural name. The species constructor
 * sets the names straight away. A loaded race is built without a species, and FillReference
 * reattaches the species from the id that CreateDataRow saved.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class RaceFish : Race
    {
        public FishSpecies species;

        public RaceFish()
        {
            this.type = RaceType.Fish;
            this.turnFrequency = WorldDate.hoursPerDay * 7;
            this.isMonster = false;
            this.takesPrisoners = false;
            this.fillPerTurnMin = 10;
            this.fillPerTurnMax = 20;
            this.maxFill = 100;
            this.raceLethalityModifier = 0;
            // While a save is loading, species is not yet set, so the name step is skipped. The
            // names are set in FillReference once the saved species is restored.
            if (ApplicationMaster.isLoading || this.species == null)
                return;
            this.namePlural = this.species.name + " fish";
            this.name = this.species.name + " fish";
        }

        public RaceFish(FishSpecies _species)
        {
            this.type = RaceType.Fish;
            // Four weeks of hours per turn, for example 672 if hoursPerDay is 24. The
            // parameterless constructor above uses seven times hoursPerDay instead.
            this.turnFrequency = WorldDate.hoursPerDay * 28;
            this.isMonster = false;
            this.takesPrisoners = false;
            this.fillPerTurnMin = 10;
            this.fillPerTurnMax = 20;
            this.maxFill = 100;
            this.species = _species;
            this.name = this.species.name + " fish";
            this.namePlural = this.species.name + " fish";
            this.raceLethalityModifier = 0;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceFish.DataRow dataRow = new RaceFish.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            // The species is saved as its own row and referenced here by its id. A race with no
            // species stores 0.
            dataRow.speciesId = this.species?.CreateDataRow() ?? 0;
            return dataRow.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            // Looks up the species by its saved id. If the lookup does not return a FishSpecies,
            // the method returns early and the names set at construction stay unchanged.
            this.species = GameSaveSystem.GetById((row as RaceFish.DataRow).speciesId) as FishSpecies;
            if (this.species == null)
                return;
            this.namePlural = this.species.name + " fish";
            this.name = this.species.name + " fish";
        }

        public class DataRow : Race.RaceDataRow
        {
            /// <summary>
            /// Save id of the species row. CreateDataRow writes it and FillReference reads it back.
            /// </summary>
            public ulong speciesId;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceFish.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                RaceFish race = new RaceFish();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
