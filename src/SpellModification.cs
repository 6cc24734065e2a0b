/*
 * Saves a spell modification through GameSaveSystem. CreateDataRow reuses the id recorded for this
 * object, or makes a row with a fresh id and saves it. Loading goes through the row's Extract.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class SpellModification : ISaveable
    {
        [Design] public SpellModificationType type;

        public virtual ulong CreateDataRow()
        {
            // Checking visitedObjects first means an object reached twice while saving is written
            // once, and both references share one id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            SpellModificationDataRow dataRow = new SpellModificationDataRow();

            GameSaveSystem.SaveRow(dataRow, this);
            return dataRow.id;
        }

        public virtual void FillReference(BaseDataRow row) { }

        public class SpellModificationDataRow : BaseDataRow
        {
            public SpellModificationDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(SpellModificationDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new SpellModification();
            }
        }
    }
}
