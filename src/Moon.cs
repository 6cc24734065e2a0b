/*
 * A saveable moon with a fixed orbit length in game hours, a first full moon date and a school it
 * boosts. Its phase comes from the hours since that date, wrapped by the orbit length and split
 * into eight named phases. Saving writes the date as its own row and stores that row's id; loading
 * restores the date afterwards in FillReference.
 */
using UnityEngine;
using System;
using Defiance;
using Defiance.SaveSystem;
using Archmage;
using Random = System.Random;

namespace Archmage
{
    public class Moon : ISaveable
    {
        public WorldDate firstFullMoon;
        public float orbitDuration;
        public School schoolBoost;

        public bool IsFullMoon()
        {
            return this.GetPhaseNumber() == 0;
        }

        public float GetOrbitTime()
        {
            // Hours elapsed since the first full moon, modulo orbitDuration; e.g. 250 hours with a
            // 240-hour orbit give 10.
            return (Game.Instance.Now - this.firstFullMoon).InPartialHours % this.orbitDuration;
        }

        public int GetPhaseNumber()
        {
            var orbitTime = this.GetOrbitTime();
            if (orbitTime == 0)
            {
                return 0;
            }
            // Splits the orbit into eighths: orbitTime 90 of 240 gives 90 / 240 × 8 = 3, and any
            // time in the first eighth gives phase 0.
            return (int)(orbitTime / this.orbitDuration * 8);
        }

        public static string GetPhaseName(int phaseNumber)
        {
            switch (phaseNumber)
            {
                case 0:
                    return "Full Moon";
                case 1:
                    return "Waxing Gibbous";
                case 2:
                    return "First Quarter";
                case 3:
                    return "Waxing Crescent";
                case 4:
                    return "New Moon";
                case 5:
                    return "Waning Crescent";
                case 6:
                    return "Last Quarter";
                case 7:
                    return "Waning Gibbous";
                default:
                    return "Unknown";
            }
        }

        [ForSerializationOnly]
        private Moon()
        {
        }

        public Moon(Random random, School school, float orbitDuration)
        {
            this.orbitDuration = orbitDuration;
            this.schoolBoost = school;
            var date = new WorldDate();
            // The first full moon lands a random number of whole hours after a default WorldDate,
            // drawn against the orbit length truncated to int.
            date.AddHours(utility.RandomRange(random, 0, (int)orbitDuration));
            this.firstFullMoon = date;
        }

        public override string ToString()
        {
            return $"{this.schoolBoost.ToString()} {this.GetOrbitTime()}/{this.orbitDuration} ({this.GetPhaseNumber()} {Moon.GetPhaseName(this.GetPhaseNumber())})";
        }

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // The moon's row goes to SaveRow before the date's row is created; a null date is
            // stored as id 0.
            row.firstFullMoonID = this.firstFullMoon?.CreateDataRow() ?? 0;
            row.orbitDuration = this.orbitDuration;
            row.schoolBoost = (int)this.schoolBoost;
            return row.id;
        }

        /// <summary>
        /// Extract leaves firstFullMoon unset; this call fills it by looking up the saved date
        /// row's id.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            var moonRow = row as DataRow;
            this.firstFullMoon = GameSaveSystem.GetById(moonRow.firstFullMoonID) as WorldDate;
        }

        public class DataRow : BaseDataRow
        {
            public ulong firstFullMoonID;
            public float orbitDuration;
            public int schoolBoost;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new Moon()
                {
                    orbitDuration = this.orbitDuration,
                    schoolBoost = (School)this.schoolBoost
                };
            }
        }
    }
}
