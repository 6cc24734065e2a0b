/*
 * Defines the scorpion race: a desert habitat with a mountain feature, a preference for scarce
 * locations, and first names drawn from four short words. It explicitly declares no secondary
 * races. CreateDataRow and DataRow.Extract save and restore it in the same way as the other races.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceScorpion : Race
    {
        public RaceScorpion()
        {
            type = RaceType.Scorpion;

            inhabitableEnvironmentTypes = new List<BaseEnvironments>() { BaseEnvironments.Desert };
            inhabitableFeatures = new List<EnvironmentFeatures>() { EnvironmentFeatures.Mountain };
            preferredLocationFeatures = new List<string>() { EnvironmentTags.Scarce.ToSpacedString() };
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // The caller's Random chooses among the four names; isMale does not affect the result.
            List<string> names = new List<string>()
            {
                "Fang",
                "Claw",
                "Scratch",
                "Bite",
            };
            return Defiance.utility.ChooseOne<string>(random, names);
        }

        protected override List<RaceType> GetSecondaryRaceTypes()
        {
            // Returns an empty list, so no other race types are grouped with scorpions, whatever
            // the base class would otherwise return.
            return new List<RaceType>();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceScorpion.DataRow dataRow = new RaceScorpion.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceScorpion.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                RaceScorpion race = new RaceScorpion();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
