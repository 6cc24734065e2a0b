/*
 * Fact holding the game time at which it was generated, taken from Game.Instance.Now, with a
 * nested row type that saves the fact and restores a new instance on load.
 */
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactLastUpdated<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // Reads the current game time, so the value depends on when Generate runs and not on
            // the source.
            return Game.Instance.Now;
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
                return new FactLastUpdated<T>();
            }
        }
    }
}
