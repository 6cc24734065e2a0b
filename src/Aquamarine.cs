/*
 * Defines the aquamarine gem with value 500 and power 35, saved and restored through its own
 * nested row type rather than the base GemDataRow.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class Aquamarine : Gem
    {
        /// <summary>
        /// Starts unimbued; power 35 makes its infusion time 35 × 3 = 105 times WorldDate.hour.
        /// </summary>
        public Aquamarine()
        {
            this.baseValue = 500;
            this.name = "aquamarine";
            this.power = 35;
            this.imbued = false;
        }

        public override ulong CreateDataRow()
        {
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

            /// <summary>
            /// The new Aquamarine gets constructor defaults first, then SetBaseGem overwrites all
            /// four fields with the saved values, so a saved imbued flag survives.
            /// </summary>
            public override ISaveable Extract()
            {
                var aquamarine = new Aquamarine();
                SetBaseGem(aquamarine);
                return aquamarine;
            }
        }
    }
}
