/*
 * Defines the amethyst gem: its constructor fixes value 75 and power 5, and it saves and restores
 * itself through its own nested row type.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class Amethyst : Gem
    {
        /// <summary>
        /// Starts unimbued, so with power 5 Gem.GetInfusionTime gives 5 × 3 = 15 times
        /// WorldDate.hour until Infuse is called.
        /// </summary>
        public Amethyst()
        {
            this.baseValue = 75;
            this.name = "amethyst";
            this.power = 5;
            this.imbued = false;
        }

        public override ulong CreateDataRow()
        {
            // An amethyst already reached during this save returns the id recorded for it, so
            // shared references end up as one row.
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
                var amethyst = new Amethyst();
                SetBaseGem(amethyst);
                return amethyst;
            }
        }
    }
}
