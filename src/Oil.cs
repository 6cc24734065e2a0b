/*
 * Declares the oil item with no settings of its own beyond those of Gear, plus its save round
 * trip. CreateDataRow returns the existing id or writes a new row, and DataRow.Extract builds an
 * Oil that SetBaseItem fills from the row.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class Oil : Gear
    {
        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }

        /// <summary>
        /// Leaves every field as the Gear constructor sets it, so the item has no text or value of
        /// its own here.
        /// </summary>
        public Oil() : base()
        {
        }

        new public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Oil.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Oil oil = new Oil();
                this.SetBaseItem(oil);
                return oil;
            }
        }

    }
}
