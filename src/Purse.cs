/*
 * Represents a stack of coins as an item whose base value is the amount; using it moves that value
 * into the player's gold. The amount constructor sets up a fresh purse. The parameterless
 * constructor serves DataRow.Extract, after which SetBaseItem restores the saved fields.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class Purse : Gear
    {
        public Purse() : base()
        {
        }

        /// <summary>
        /// baseValue is assigned before helpText because the text calls GetGoldValue. The id comes
        /// from Game's counter as a string, so each purse gets its own id rather than a shared type
        /// id.
        /// </summary>
        public Purse(int amount) : base()
        {
            this.id = Game.Instance.GetNextId().ToString();
            name = "Coins";
            icon = "purse";
            baseValue = amount;
            helpText = "A purse containing " + Tag.Gold(GetGoldValue(), true);
            canUseInEncounter = false;
            createdDate = null;
        }

        /// <summary>
        /// Adds GetGoldValue to the player's inventory gold, passing true as the flag.
        /// </summary>
        override protected void UseInternal(Random random = null)
        {
            Game.Instance.player.inventory.AddGold(GetGoldValue(), true);
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }
        new public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Purse.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Purse purse = new Purse();
                this.SetBaseItem(purse);
                return purse;
            }
        }
    }
}
