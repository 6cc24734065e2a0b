/*
 * Defines the fire opal gem with value 1200 and power 55, saved and restored through its own
 * nested row type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class FireOpal : Gem
    {
        /// <summary>
        /// Starts unimbued; power 55 gives an infusion time of 55 × 3 = 165 times WorldDate.hour.
        /// </summary>
        public FireOpal()
        {
            this.baseValue = 1200;
            this.name = "fire opal";
            this.power = 55;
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
            /// Constructor defaults are overwritten by SetBaseGem, so the loaded gem carries the
            /// saved value, name, power and imbued flag.
            /// </summary>
            public override ISaveable Extract()
            {
                var fireOpal = new FireOpal();
                SetBaseGem(fireOpal);
                return fireOpal;
            }
        }
    }
}
