/*
 * MeatGoblin is an ItemMeat that only adds a DataRow, so that on load the row rebuilds a
 * MeatGoblin and not a plain ItemMeat.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatGoblin : ItemMeat
    {
        public MeatGoblin() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            // A repeat visit within one save returns the stored id instead of writing the meat
            // twice.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatGoblin.DataRow dataRow = new MeatGoblin.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // This overwrites the rowType set by the base row with
                // "Archmage.MeatGoblin+DataRow".
                rowType = typeof(MeatGoblin.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatGoblin instance = new MeatGoblin();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
