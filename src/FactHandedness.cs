/*
 * Fact holding the bool result of rolling Constants.OddsRightHanded against the given random
 * generator, with a nested row type that saves the fact and restores a new instance on load.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactHandedness<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // The roll uses only the random generator; the source is not read.
            return Constants.OddsRightHanded.Roll(random);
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
                return new FactHandedness<T>();
            }
        }
    }
}
