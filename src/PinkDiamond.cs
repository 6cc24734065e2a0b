/*
 * Defines the pink diamond, the gem here with the highest value (7000) and power (90), saved and
 * restored through its own nested row type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class PinkDiamond : Gem
    {
        /// <summary>
        /// Starts unimbued; power 90 gives an infusion time of 90 × 3 = 270 times WorldDate.hour.
        /// </summary>
        public PinkDiamond()
        {
            this.baseValue = 7000;
            this.name = "pink diamond";
            this.power = 90;
            this.imbued = false;
        }

        public override ulong CreateDataRow()
        {
            // A pink diamond already saved in this pass returns its existing id instead of
            // producing a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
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
                var pinkDiamond = new PinkDiamond();
                SetBaseGem(pinkDiamond);
                return pinkDiamond;
            }
        }
    }
}
