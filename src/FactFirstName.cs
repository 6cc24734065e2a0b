/*
 * Fact that generates a first name from the character's race and gender, with a nested row type
 * that saves the fact and restores a new instance on load. Generate reads the gender fact, picks
 * the race through GetRace, and asks that race for a name; GenerateSampleValue exposes the same
 * result typed as a string.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactFirstName<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // The gender is read from the source first, so the name follows that fact.
            GenderData gender = Facts.gender.Get(source);
            return GetRace(source).GetCharacterFirstName(random, gender);
        }

        private Race GetRace(IFactable source)
        {
            // A source with no raceType fact is named as a Human, so a character without a race
            // still gets a name.
            RaceType raceType = Facts.raceType.Has(source)
                ? Facts.raceType.Get(source)
                : RaceType.Human;
            return Game.Instance.GetRace(raceType);
        }

        /// <summary>
        /// Returns a freshly generated name cast to string; nothing is set on the source here.
        /// </summary>
        public string GenerateSampleValue(Random random, IFactable source)
        {
            return (string)Generate(random, source);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            else
            {
                var row = new DataRow();
                GameSaveSystem.SaveRow(row, this);
                row.SetBaseFactRow(this);
                return row.id;
            }
        }

        public class DataRow : BaseFactDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Restores a bare instance; the row adds no fields for this fact.
            /// </summary>
            public override ISaveable Extract()
            {
                return new FactFirstName<T>();
            }
        }
    }
}
