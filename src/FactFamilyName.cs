/*
 * Fact holding a family name, generated as a random last name from the world generator's name
 * source, with a nested row type that saves the fact and restores a new instance on load.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactFamilyName<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // The source is not consulted, so the name depends only on the random generator.
            return WorldGenerator.names.GenerateLastName(random);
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
                return new FactFamilyName<T>();
            }
        }
    }
}
