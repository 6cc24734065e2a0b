/*
 * Defines the black pearl gem with value 600 and power 40, which saves under its own nested row
 * type and rebuilds as a BlackPearl on load.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using Archmage;

namespace Archmage
{
    public class BlackPearl : Gem
    {
        /// <summary>
        /// Starts unimbued; power 40 gives an infusion time of 40 × 3 = 120 times WorldDate.hour.
        /// </summary>
        public BlackPearl()
        {
            this.baseValue = 600;
            this.name = "black pearl";
            this.power = 40;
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
                // Records the nested type's full name, Archmage.BlackPearl+DataRow, which differs
                // from every other gem row and from Gem+GemDataRow.
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var blackPearl = new BlackPearl();
                SetBaseGem(blackPearl);
                return blackPearl;
            }
        }
    }
}
