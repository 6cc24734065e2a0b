/*
 * Defines the slime race with only its RaceType set, so every other race setting keeps the base
 * Race value. Every slime gets the first name "Slime". CreateDataRow and DataRow.Extract save and
 * rebuild it together with the base race fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceSlime : Race
    {
        public RaceSlime()
        {
            this.type = RaceType.Slime;
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // One entry, so the random and isMale arguments never change the returned name.
            List<string> names = new List<string>()
            {
                "Slime",
            };
            return Defiance.utility.ChooseOne<string>(random, names);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceSlime.DataRow dataRow = new RaceSlime.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceSlime.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                RaceSlime race = new RaceSlime();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
