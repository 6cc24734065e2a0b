/*
 * Declares an ItemAddBuff item with useEffect 10, whose AddBuff override receives the target
 * chosen by the base class. CreateDataRow writes one row per item, and DataRow.Extract rebuilds a
 * default Sunstone for SetBaseItem to fill.
 */
using System;
using Defiance;

namespace Archmage
{
    [Serializable()]
    public class Sunstone : ItemAddBuff
    {
        public Sunstone() : base()
        {
            useEffect = 10;
        }

        override protected void AddBuff(Character target)
        {
            DLogger.Error("Sunstone logic not implemented.");
        }

        /// <summary>
        /// Repeat visits in one save return the recorded id instead of writing another row.
        /// </summary>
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
                rowType = typeof(Sunstone.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Sunstone sunstone = new Sunstone();
                this.SetBaseItem(sunstone);
                return sunstone;
            }
        }
    }
}
