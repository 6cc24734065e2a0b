/*
 * Defines the emerald gem with value 1000 and power 50, saved and restored through its own nested
 * row type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class Emerald : Gem
    {
        /// <summary>
        /// Starts unimbued; power 50 gives an infusion time of 50 × 3 = 150 times WorldDate.hour.
        /// </summary>
        public Emerald()
        {
            this.baseValue = 1000;
            this.name = "emerald";
            this.power = 50;
            this.imbued = false;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            // The row's id is taken from GameSaveSystem.GetNextId in the DataRow constructor, and
            // that id is what this method returns.
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseGemRow(this);
            return row.id;
        }

        public class DataRow : Gem.GemDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }          

            public override ISaveable Extract()
            {
                var emerald = new Emerald();
                SetBaseGem(emerald);
                return emerald;
            }
        }
    }
}
