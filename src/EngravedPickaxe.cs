/*
 * Defines an upgraded pickaxe that builds on Pickaxe's setup, then sets a higher value, no break
 * chance, a 30 bonus-resource chance, shorter collection time and the Mine acquire action. Using
 * it only shows a notice, and the notice says the pickaxe has to stay in the inventory for stone
 * and metal harvesting. The save row derives from Pickaxe.DataRow, and Extract calls this
 * constructor to restore the fixed values.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
    public class EngravedPickaxe : Pickaxe
    {
        public EngravedPickaxe() : base()
        {
            baseValue = 3000;
            breakChance = 0;
            chanceForBonusResources = 30;
            // Turns on the shorter harvest time that the help text describes.
            reduceCollectionTime = true;

            name = "Engraved Pickaxe";
            id = "EngravedPickaxe";
            icon = "pickaxeEngraved";
            helpText = "Necessary for harvesting stones and ores. This enchanted tool: reduces harvesting time, provides a chance at bonus resources, and is very unlikely to break.";
            // Sets the acquire action to AcquireAction.Mine.
            acquireAction = AcquireAction.Mine;
        }
        protected override string GetDesignDataName()
        {
            return "EngravedPickaxe";
        }
        protected override void UseInternal(Random random = null)
        {
            // Shows a notice and has no other effect.
            Game.Instance.Notice("Keep this in your inventory to enable harvesting of stone and metal.");
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            EngravedPickaxeDataRow data = new EngravedPickaxeDataRow();
            GameSaveSystem.SaveRow(data, this);
            data.SetBaseItemRow(this);
            return data.id;
        }

        public class EngravedPickaxeDataRow : Pickaxe.DataRow
        {
            public EngravedPickaxeDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(EngravedPickaxeDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                EngravedPickaxe loadedItem = new EngravedPickaxe();
                SetBaseItem(loadedItem);
                return loadedItem;
            }
        }
    }
}
