/*
 * Defines the moonstone gem with value 125 and power 15, saved and restored through its own nested
 * row type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class Moonstone : Gem
    {
        /// <summary>
        /// Starts unimbued; power 15 gives an infusion time of 15 × 3 = 45 times WorldDate.hour.
        /// </summary>
        public Moonstone()
        {
            this.baseValue = 125;
            this.name = "moonstone";
            this.power = 15;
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
                // Stores the nested type's full name, Archmage.Moonstone+DataRow, which sets this
                // row apart from other gem rows.
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var moonstone = new Moonstone();
                SetBaseGem(moonstone);
                return moonstone;
            }
        }
    }
}
