/*
 * Fact that generates a new T from its parameterless constructor instead of choosing from default
 * options, with a row type derived from FactGenericDataRow so that loading gives back this
 * subclass rather than a plain FactGeneric.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactGenericNew<T> : FactGeneric<T> where T : new()
    {
        public override object Generate(Random random, IFactable source)
        {
            // Every call makes a distinct new instance; the inherited option list is not
            // consulted.
            return new T();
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

        public class DataRow : FactGenericDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Returning FactGenericNew here keeps the override of Generate after a load.
                return new FactGenericNew<T>();
            }
        }
    }
}
