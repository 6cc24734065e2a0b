/*
 * Defines the pickaxe as a unique tool with no break chance, tied to the Mine acquire action.
 * Using it only posts a notice, and it saves like the other gear. SturdyPickaxe builds on both the
 * item and its row.
 */
using System;
using Archmage;

namespace Archmage
{
    [Serializable()]
    public class Pickaxe : Gear
    {
        public float chanceForBonusResources;
        /// <summary>
        /// Left at false here; SturdyPickaxe sets it to true.
        /// </summary>
        public bool reduceCollectionTime;
        public Pickaxe() : base()
        {
            breakChance = 0;
            baseValue = 75;
            name = "Pickaxe";
            unique = true;
            helpText = "Necessary for harvesting certain resources.";
            icon = "pickaxe";
            id = "PICKAXE";
            acquireAction = AcquireAction.Mine;
        }

        override protected string GetDesignDataName()
        {
            return "Pickaxe";
        }

        /// <summary>
        /// The override only posts a notice; it changes no item or player state here.
        /// </summary>
        override protected void UseInternal(Random random = null)
        {
            Game.Instance.Notice("Keep this in your inventory to enable harvesting of stone and metal.", false);
        }

        /// <summary>
        /// Repeat visits in one save return the recorded id instead of writing a second row.
        /// </summary>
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
                rowType = typeof(Pickaxe.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Pickaxe pickaxe = new Pickaxe();
                this.SetBaseItem(pickaxe);
                return pickaxe;
            }
        }
    }
}
