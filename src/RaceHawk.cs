/*
 * Defines the hawk race. Only its RaceType is set, so every other race setting keeps the base Race
 * value, and first names are drawn from a list of eleven. CreateDataRow and DataRow.Extract save
 * and restore it together with the base race fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceHawk : Race
    {
        public RaceHawk()
        {
            this.type = RaceType.Hawk;
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // The caller's Random picks one of these eleven names; isMale has no effect.
            List<string> names = new List<string>()
            {
                "Talon",
                "Scratch",
                "Screech",
                "Swoop",
                "Torn",
                "Swat",
                "Bite",
                "Tooth",
                "Scritch",
                "Scruff",
                "Scrape",
            };
            return Defiance.utility.ChooseOne<string>(random, names);
        }

        public override ulong CreateDataRow()
        {
            // Returns the existing id when visitedObjects already holds this hawk, so the hawk is
            // written once however many times it is reached.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceHawk.DataRow dataRow = new RaceHawk.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceHawk.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                RaceHawk race = new RaceHawk();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
