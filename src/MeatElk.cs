/*
 * MeatElk is the meat that Elk grinds into. It is an ItemMeat with nothing of its own beyond a
 * DataRow that saves it and rebuilds it as MeatElk.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatElk : ItemMeat
    {
        public MeatElk() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatElk.DataRow dataRow = new MeatElk.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                // These replace the id and rowType set by ItemMeatDataRow, giving
                // "Archmage.MeatElk+DataRow".
                id = GameSaveSystem.GetNextId();
                rowType = typeof(MeatElk.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatElk instance = new MeatElk();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
