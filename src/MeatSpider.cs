/*
 * MeatSpider is an ItemMeat with an empty constructor. Its DataRow writes it through
 * SetBaseItemRow and rebuilds it as MeatSpider.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MeatSpider : ItemMeat
    {
        public MeatSpider() : base()
        {
        }

        public override UInt64 CreateDataRow()
        {
            // A MeatSpider reached again during the same save returns its stored id instead of a
            // new row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            MeatSpider.DataRow dataRow = new MeatSpider.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : ItemMeat.ItemMeatDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // This sets rowType to "Archmage.MeatSpider+DataRow", in place of the base row's
                // value.
                rowType = typeof(MeatSpider.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MeatSpider instance = new MeatSpider();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
