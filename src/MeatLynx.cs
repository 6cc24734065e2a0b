/*
 * MeatLynx is an ItemMeat that adds only a save row, so a saved lynx meat keeps its type through a
 * reload.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatLynx : ItemMeat
    {
        public MeatLynx() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            // An object already in visitedObjects returns its earlier id, and no second row is
            // created.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatLynx.DataRow dataRow = new MeatLynx.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                // This replaces the id drawn by the ItemMeatDataRow constructor with a new one,
                // which CreateDataRow then returns.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(MeatLynx.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatLynx instance = new MeatLynx();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
