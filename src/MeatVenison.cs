/*
 * MeatVenison is an ItemMeat that only adds a save row, so its type is kept across a save and
 * reload while its text comes from ItemMeat.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatVenison : ItemMeat
    {
        public MeatVenison() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatVenison.DataRow dataRow = new MeatVenison.DataRow();
            // The row is handed to SaveRow before SetBaseItemRow fills its Item fields.
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                // These override the id and rowType already set by the ItemMeatDataRow
                // constructor.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(MeatVenison.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatVenison instance = new MeatVenison();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
