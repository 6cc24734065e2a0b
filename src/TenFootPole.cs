/*
 * Declares the ten-foot pole with a useEffect of 10 and otherwise Gear's defaults. Saving follows
 * the shared pattern: CreateDataRow returns an existing id or writes a new row, and
 * DataRow.Extract rebuilds a default TenFootPole.
 */
using System;

namespace Archmage
{
    [Serializable()]
    public class TenFootPole : Gear
    {
        public TenFootPole() : base()
        {

            // The only field this constructor sets; no description is written here.
            useEffect = 10;
        }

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

        new public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(TenFootPole.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                TenFootPole tenFootPole = new TenFootPole();
                this.SetBaseItem(tenFootPole);
                return tenFootPole;
            }
        }
    }
}
