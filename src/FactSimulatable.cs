/*
 * Fact that wraps its source in a SimulatableObject; other facts such as shop stock, trade blocks
 * and the default expiry rule read its TimeSinceProcessed to decide when they are stale.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FactSimulatable<T> : BaseFact<T>
    {
        public override object Generate(System.Random random, IFactable source)
        {
            // The direct cast throws InvalidCastException when a non-null source does not
            // implement ISimulatable.
            return new SimulatableObject((ISimulatable)source);
        }

        #region Save/Load System
        public class DataRow : BaseFact<T>.BaseFactDataRow
        {
            public DataRow() { id = GameSaveSystem.GetNextId(); rowType = typeof(DataRow).ToString(); }
            public override ISaveable Extract()
            {
                return new FactSimulatable<T>();
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            // The row is handed to SaveRow before SetBaseFactRow fills in the base fact fields.
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        #endregion
    }
}
