/*
 * MeatCrock adds only a save row to ItemMeat, so its type survives a save and reload while its
 * description comes from the base.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatCrock : ItemMeat
    {
        public MeatCrock() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            // An already visited MeatCrock returns its earlier id, so one object becomes one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatCrock.DataRow dataRow = new MeatCrock.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(MeatCrock.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor does nothing beyond ItemMeat; SetBaseItem applies the saved item
                // fields.
                MeatCrock instance = new MeatCrock();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
