/*
 * Defines the pearl gem with value 200 and power 25, saved and restored through its own nested row
 * type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class Pearl : Gem
    {
        /// <summary>
        /// Starts unimbued; power 25 gives an infusion time of 25 × 3 = 75 times WorldDate.hour.
        /// </summary>
        public Pearl()
        {
            this.baseValue = 200;
            this.name = "pearl";
            this.power = 25;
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
            /// Builds a Pearl with its defaults and then lets SetBaseGem overwrite them with the
            /// saved value, name, power and imbued flag.
            /// </summary>
            public override ISaveable Extract()
            {
                var pearl = new Pearl();
                SetBaseGem(pearl);
                return pearl;
            }
        }
    }
}
