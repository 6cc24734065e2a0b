/*
 * Defines the hare as a non-monster race that takes no prisoners. It is named "hare" and "hares",
 * has a turn frequency of seven times hoursPerDay, and has fill values of 10 to 20 per turn up to
 * a maximum of 100. CreateDataRow returns the stored id when the hare was already saved and
 * otherwise writes one new row; DataRow.Extract rebuilds a hare and restores the base fields.
 */
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class RaceHare : Race
    {

        public RaceHare()
        {
            type = RaceType.Hare;
            this.turnFrequency = WorldDate.hoursPerDay * 7;
            this.isMonster = false;
            this.takesPrisoners = false;
            this.fillPerTurnMin = 10;
            this.fillPerTurnMax = 20;
            this.maxFill = 100;
            this.name = "hare";
            this.namePlural = "hares";
            this.raceLethalityModifier = 0;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceHare.DataRow dataRow = new RaceHare.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceHare.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                RaceHare race = new RaceHare();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
