/*
 * Holds a temperature adjustment that is either chosen from a named preset or set directly, and
 * saves and restores it through the game save system. A preset maps through a fixed table to an
 * offset, while a direct value marks the preset as Custom. Saving writes the current offset and
 * preset into a DataRow, and loading builds a fresh instance from that row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
namespace Archmage
{
    [Serializable]
    public class TemperatureSettings:ISaveable
    {
        /// <summary>
        /// Cool, Temperate and Warm map to -10, 0 and 10. This table is not written to save data,
        /// so a loaded instance gets it again from this initializer.
        /// </summary>
        [DesignAttribute]
        Dictionary<TemperatureAdjustmentPreset, float> presetTemperatureAdjustment = new Dictionary<TemperatureAdjustmentPreset, float>() 
        {
            {TemperatureAdjustmentPreset.Cool,-10f },
            {TemperatureAdjustmentPreset.Temperate,0 },
            {TemperatureAdjustmentPreset.Warm,10f },
        };

        public float TemperatureAdjustment { get; private set; }

        public TemperatureAdjustmentPreset CurrentPreset { get; private set; }

        [ForSerializationOnly]
        TemperatureSettings() { }

        public TemperatureSettings(TemperatureAdjustmentPreset preset)
        {
            SetTemperatureAdjustmentFromPreset(preset);
        }

        public void SetTemperatureAdjustmentFromPreset(TemperatureAdjustmentPreset temperatureAdjustmentPreset)
        {
            // A preset missing from the table, such as Custom, leaves both properties unchanged,
            // so constructing with Custom keeps their default values.
            if (!presetTemperatureAdjustment.ContainsKey(temperatureAdjustmentPreset))
                return;
            CurrentPreset = temperatureAdjustmentPreset;
            TemperatureAdjustment = presetTemperatureAdjustment[temperatureAdjustmentPreset];
        }

        public void SetTemperatureAdjustmentDirectly(float multiplier)
        {
            CurrentPreset = TemperatureAdjustmentPreset.Custom;
            TemperatureAdjustment = multiplier;
        }


        #region save data
        public virtual ulong CreateDataRow()
        {
            // An object already saved in this pass returns its existing row id, so an object
            // referenced from several places produces one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.TemperatureAdjustment = TemperatureAdjustment;
            row.CurrentPreset = CurrentPreset;
            return row.id;
        }

        public virtual void FillReference(BaseDataRow row) { }

        public class DataRow : BaseDataRow
        {
            public float TemperatureAdjustment;
            public TemperatureAdjustmentPreset CurrentPreset;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
 
            public override ISaveable Extract()
            {
                return new TemperatureSettings()
                {
                    TemperatureAdjustment = TemperatureAdjustment,
                    CurrentPreset = CurrentPreset,
               };
            } 
        }
        #endregion
    }
}
