/*
 * Fact that builds a character's immediate family as a new Family whose parents list starts with
 * the source character, with a nested row type that saves the fact and restores a new instance on
 * load.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactFamilyImmediate<T> : BaseFact<T> where T : new()
    {
        public override object Generate(Random random, IFactable source)
        {
            Character you = source as Character;
            Family family = new Family();
            // The third argument is canExceedCount, passed as true for this first entry.
            family.Add(Facts.parents, you, true);
            return family;
        }

        public override ulong CreateDataRow()
        {
            // A fact already written during this save pass returns its stored row id, so shared
            // facts get one row.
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

            public override ISaveable Extract()
            {
                // The restored fact is a new bare instance; the row holds only base fact fields.
                return new FactFamilyImmediate<T>();
            }
        }
    }
}
