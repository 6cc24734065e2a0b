/*
 * Defines the fox as a non-monster race that takes no prisoners. It has the fixed names "fox" and
 * "foxes", a turn frequency of seven times hoursPerDay, and fill values of 10 to 20 per turn up to
 * a maximum of 100. CreateDataRow writes one row per instance, and DataRow.Extract rebuilds a fox
 * and restores its base fields.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class RaceFox : Race
    {
        public RaceFox()
        {
            type = RaceType.Fox;
            this.turnFrequency = WorldDate.hoursPerDay * 7;
            this.isMonster = false;
            this.takesPrisoners = false;
            this.fillPerTurnMin = 10;
            this.fillPerTurnMax = 20;
            this.maxFill = 100;
            this.name = "fox";
            this.namePlural = "foxes";
            this.raceLethalityModifier = 0;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceFox.DataRow dataRow = new RaceFox.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceFox.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                RaceFox race = new RaceFox();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
