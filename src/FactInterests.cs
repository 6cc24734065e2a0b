/*
 * Fact giving a character a new Interests object filled by its own GenerateInterests call, with a
 * nested row type that saves the fact and restores a new instance on load.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactInterests<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            var result = new Interests();
            // The interests come from the random generator alone; the source is not passed in.
            result.GenerateInterests(random);
            return result;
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

            public override ISaveable Extract()
            {
                return new FactInterests<T>();
            }
        }
    }
}
