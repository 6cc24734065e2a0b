/*
 * MeatYakka is an ItemMeat that adds only a DataRow, so its text comes from ItemMeat and a saved
 * row rebuilds it as MeatYakka.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatYakka : ItemMeat
    {
        public MeatYakka() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            // If this MeatYakka is already in visitedObjects, its stored id is returned and no row
            // is added.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatYakka.DataRow dataRow = new MeatYakka.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(MeatYakka.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor adds nothing to ItemMeat; SetBaseItem then applies the saved
                // item fields.
                MeatYakka instance = new MeatYakka();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
