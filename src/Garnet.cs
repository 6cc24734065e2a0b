/*
 * Defines the garnet gem with value 100 and power 10, saved and restored through its own nested
 * row type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class Garnet : Gem
    {
        /// <summary>
        /// Starts unimbued; power 10 gives an infusion time of 10 × 3 = 30 times WorldDate.hour.
        /// </summary>
        public Garnet()
        {
            this.baseValue = 100;
            this.name = "garnet";
            this.power = 10;
            this.imbued = false;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            // A garnet already saved in this pass returns its recorded id; otherwise a new Garnet
            // row is filled from the base gem fields.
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
                var garnet = new Garnet();
                SetBaseGem(garnet);
                return garnet;
            }
        }
    }
}
