/*
 * Ginger is an ItemRemoveBuff whose constructor sets buffToRemove to Nausea. Its save row derives
 * from Item.ItemDataRow and is filled by SetBaseItemRow.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Ginger : ItemRemoveBuff
    {
        public Ginger() : base()
        {
            itemSpecificText = string.Format("A recipe ingredient.  Removes nausea.\nFound in wet dark earth of swamps.", durationOfEffect);

            // Buff
            buffToRemove = BuffType.Nausea;
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Ginger.DataRow dataRow = new Ginger.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // The rowType stored is "Archmage.Ginger+DataRow".
                rowType = typeof(Ginger.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Ginger instance = new Ginger();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
