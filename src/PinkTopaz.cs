/*
 * Defines the pink topaz gem with value 2000 and power 65, saved and restored through its own
 * nested row type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class PinkTopaz : Gem
    {
        /// <summary>
        /// Starts unimbued; power 65 gives an infusion time of 65 × 3 = 195 times WorldDate.hour.
        /// </summary>
        public PinkTopaz()
        {
            this.baseValue = 2000;
            this.name = "pink topaz";
            this.power = 65;
            this.imbued = false;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            // A new PinkTopaz row is filled from the four base gem fields, and its id, set in the
            // row constructor, is returned.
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
                var pinkTopaz = new PinkTopaz();
                SetBaseGem(pinkTopaz);
                return pinkTopaz;
            }
        }
    }
}
