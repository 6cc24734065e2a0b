/*
 * Sets the net's effect duration range and writes that range into its description. Saving and
 * loading follow the shared pattern: CreateDataRow writes a row once per item, and DataRow.Extract
 * rebuilds a default Net for SetBaseItem to fill.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class Net : Gear
    {
        public Net() : base()
        {
            durationOfEffectRange = new Range(5, 10);
            // The range is assigned first, so the text reads "Ensnares the target for 5-10 turns."
            itemSpecificText = String.Format(String.Format("Ensnares the target for {0}-{1} turns. The higher the target's health the more likely they are to break out of the net on their turn.", durationOfEffectRange.min, durationOfEffectRange.max));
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
                rowType = typeof(Net.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Net net = new Net();
                this.SetBaseItem(net);
                return net;
            }
        }
    }
}
