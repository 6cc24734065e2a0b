/*
 * A consumable that strips the Poison buff through its base class's buff-removal behaviour, with a
 * save row that stores it and builds a fresh Antidote on load.
 */
using Archmage.Combat;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Antidote : ItemRemoveBuff
    {
        public Antidote()
            : base()
        {
            buffToRemove = BuffType.Poison;
        }
        public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Antidote item = new Antidote();
                SetBaseItem(item);
                return item;
            }
        }

        public override ulong CreateDataRow()
        {
            // Reuses the id of an already saved instance rather than writing a second row;
            // otherwise the row is registered before its base fields are filled.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            Antidote.DataRow row = new Antidote.DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            return row.id;
        }
    }
}
