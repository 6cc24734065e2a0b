/*
 * MeatHuman is an ItemMeat with an empty constructor; its DataRow saves it through SetBaseItemRow
 * and rebuilds it as MeatHuman on load.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatHuman : ItemMeat
    {
        public MeatHuman() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatHuman.DataRow dataRow = new MeatHuman.DataRow();
            // SaveRow receives the row before its Item fields are filled, and the id returned is
            // the one drawn in the DataRow constructor.
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(MeatHuman.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatHuman instance = new MeatHuman();
                // Extract builds the meat with its constructor, and SetBaseItem then applies the
                // saved fields.
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
