/*
 * Records an OutOfSync value with the world date it was marked, stamped with the current time on
 * construction. Saving writes the field directly and the date as the id of its own row, 0 when
 * absent; loading builds the object from the field in Extract and then resolves the date in
 * FillReference, so lastModified stays null until FillReference runs.
 */
using UnityEngine;

using Defiance.SaveSystem;
namespace Archmage
{
    public class OutOfSyncData : ISaveable
    {
        public OutOfSync field;
        public WorldDate lastModified;
        [ForSerializationOnly]
        private OutOfSyncData() { }
        public OutOfSyncData(OutOfSync field)
        {
            this.field = field;
            lastModified = Game.Instance.Now;
        }
        #region Save/Load System
        public class DataRow : BaseDataRow
        {
            public ulong lastModified;
            public OutOfSync field;
            public DataRow() { id = GameSaveSystem.GetNextId(); rowType = typeof(DataRow).ToString(); }
            public override ISaveable Extract()
            {
                return new OutOfSyncData()
                {
                    field = field
                };
            }
        }
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.field = field;
            row.lastModified = lastModified?.CreateDataRow() ?? 0;
            return row.id;
        }
        public virtual void FillReference(BaseDataRow row)
        {
            DataRow dataRow = row as DataRow;
            // Id 0 or an id that is not a WorldDate row leaves lastModified null.
            this.lastModified = GameSaveSystem.GetById(dataRow.lastModified) as WorldDate;
        }
        #endregion
    }
}
