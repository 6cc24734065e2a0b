/*
 * Fact holding a character's list of jokes, starting with one new joke when a d10 roll comes up 10
 * and with an empty list otherwise. A nested row type saves the fact and restores a new instance
 * on load.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class FactJokes<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // Only a roll of exactly 10 adds a joke; every other roll still returns a list, never
            // null.
            if (random.d10() == 10)
            {
                return new List<Joke>() { Joke.NewJoke(random) };
            }
            return new List<Joke>();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // A fact already written in this save pass reuses its row id.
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

            public override ISaveable Extract()
            {
                return new FactJokes<T>();
            }
        }
    }
}
