/*
 * Makes a longer-lasting Torch. It inherits Torch's use, so its TorchBuff lasts this item's own
 * durationOfEffect. The constructor replaces the value, duration, names, texts and sound effect.
 * Its row class derives from Torch.DataRow, records its own type name, and Extract rebuilds a
 * SunrodTorch.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class SunrodTorch : Torch
    {
        /// <summary>
        /// No base call is written, but C# still runs the Torch constructor first, and its 12-hour
        /// text is then replaced below.
        /// </summary>
        public SunrodTorch()
        {
            baseValue = 100;
            // Seven days of hours; with 24 hours per day this is 168. The text below is built
            // after this line, so it shows the same figure.
            durationOfEffect = 7 * WorldDate.hoursPerDay;
            name = "Sunrod Torch";
            id = "ITEMSUNRODTORCH";
            icon = "torchSunrod";
            helpText = "A gold-tipped 1 foot long iron rod. When struck, it glows brightly providing illumination.";
            flavorText = "May it be to you a light in dark places…";
            useSoundEffect = "IgniteTorch";
            itemSpecificText = String.Format("Creates light for {0}hrs.", durationOfEffect);
        }

        override protected string GetDesignDataName()
        {
            return "SunrodTorch";
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BlessedTorchDataRow dataRow = new BlessedTorchDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }

        /// <summary>
        /// Despite the name BlessedTorchDataRow, this row records its own type and Extract builds a
        /// SunrodTorch.
        /// </summary>
        new public class BlessedTorchDataRow : Torch.DataRow
        {
            public BlessedTorchDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(SunrodTorch.BlessedTorchDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                SunrodTorch sunrodTorch = new SunrodTorch();
                this.SetBaseItem(sunrodTorch);
                return sunrodTorch;
            }
        }
    }
}
