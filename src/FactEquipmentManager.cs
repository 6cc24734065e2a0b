/*
 * Fact that gives a character a new EquipmentManager built for that character, with a nested row
 * type that saves the fact and restores a new instance on load.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactEquipmentManager<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // The cast uses as, so a source that is not a Character passes null to the manager.
            return new EquipmentManager(source as Character);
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
                // Only the bare fact is rebuilt; this row type adds no fields of its own.
                return new FactEquipmentManager<T>();
            }
        }
    }
}
