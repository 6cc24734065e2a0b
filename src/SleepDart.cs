/*
 * Puts a target to sleep through the ItemAddBuff hook. The base class passes in the target, and
 * this override applies a BuffSleep to it. Its row derives straight from Item.ItemDataRow, and
 * Extract rebuilds a default SleepDart for SetBaseItem to fill.
 */
using System;

namespace Archmage
{
    [Serializable()]
    public class SleepDart : ItemAddBuff
    {
        /// <summary>
        /// Passed to BuffSleep. Each new dart, including one rebuilt by Extract, starts from this
        /// initializer's 2.
        /// </summary>
        float sleepDuration = 2;
        public SleepDart() : base()
        {
            useEffect = 10;
        }

        override protected void AddBuff(Character target)
        {
            Buff buff = new BuffSleep(sleepDuration);
            buff.source = this;
            target.AddBuff(buff);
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
                rowType = typeof(SleepDart.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                SleepDart sleepDart = new SleepDart();
                this.SetBaseItem(sleepDart);
                return sleepDart;
            }
        }
    }
}
