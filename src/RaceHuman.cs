/*
 * Defines the human race. It is the only race here that sets takesPrisoners, communicable and
 * interrogate to true, and it has a lethality modifier of -1 where the fish, fox and hare set 0.
 * First names come from the world generator's name source instead of a fixed list. Saving and
 * loading follow the shared one-row-per-instance pattern.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceHuman : Race
    {
        public RaceHuman()
        {
            this.type = RaceType.Human;
            this.turnFrequency = WorldDate.hoursPerDay * 7;
            this.isMonster = false;
            this.takesPrisoners = true;
            this.communicable = true;
            this.interrogate = true;
            this.fillPerTurnMin = 10;
            this.fillPerTurnMax = 20;
            this.maxFill = 100;
            this.name = "human";
            this.namePlural = "humans";
            this.raceLethalityModifier = -1;
            // Slang and SlangPlural draw from these two-entry lists independently, so "person" may
            // appear alongside "fellows".
            slang = new List<string>() { "person", "fellow" };
            slangPlural = new List<string>() { "people", "fellows" };
        }

        public override string Slang()
        {
            return Defiance.utility.ChooseOne<string>(slang);
        }

        public override string SlangPlural()
        {
            return Defiance.utility.ChooseOne<string>(slangPlural);
        }

        public override Item MeatType()
        {
            return new MeatHuman();
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // Unlike the other races' fixed lists, this passes isMale to the generator together
            // with the caller's Random.
            return WorldGenerator.names.GenerateFirstName(random, isMale);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceHuman.DataRow dataRow = new RaceHuman.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceHuman.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Rebuilt through the parameterless constructor, which resets the flags and slang.
                // SetBaseRace then applies the saved base fields.
                RaceHuman race = new RaceHuman();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
