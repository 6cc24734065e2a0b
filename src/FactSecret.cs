/*
 * Fact that produces a character's secret by handing the source to Secret.Generate, and that can
 * write itself to the save system and be rebuilt from a nested data row.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FactSecret<T> : BaseFact<T>
    {
        public override object Generate(System.Random random, IFactable source)
        {
            // The as cast passes null when the source is not a Character, so what happens then is
            // decided by Secret.Generate.
            return Secret.Generate(random, source as Character);
        }
        
        #region Save/Load System
        public class DataRow : BaseFact<T>.BaseFactDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                // Only a bare fact of the same closed generic type is created here; nothing is
                // copied from the row.
                return new FactSecret<T>();
            }
        }
        public override ulong CreateDataRow()
        {
            // visitedObjects maps objects already saved in this pass to their row ids, so a fact
            // reached twice yields one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        #endregion
    }
}
