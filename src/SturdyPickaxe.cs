/*
 * Upgrades Pickaxe. After the Pickaxe constructor runs, this one raises the value from 75 to 150,
 * turns on reduceCollectionTime, and gives its own name, id, icon and help text. Using it shows
 * the same harvesting notice as Pickaxe. Its row derives from Pickaxe.DataRow but records
 * SturdyPickaxeDataRow as the type.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class SturdyPickaxe : Pickaxe
    {
        public SturdyPickaxe() : base()
        {
            breakChance = 0;
            baseValue = 150;
            // The only behavior flag that differs from Pickaxe, where it stays false.
            reduceCollectionTime = true;
            name = "Sturdy Pickaxe";
            id = "SturdyPickaxe";
            icon = "pickaxeSturdy";
            helpText = "Necessary for harvesting stones and ores. This masterwork tool reduces harvesting time and chance of breaking.";
            acquireAction = AcquireAction.Mine;
        }

        override protected string GetDesignDataName()
        {
            return "SturdyPickaxe";
        }

        override protected void UseInternal(Random random = null)
        {
            Game.Instance.Notice("Keep this in your inventory to enable harvesting of stone and metal.", false);
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            SturdyPickaxeDataRow dataRow = new SturdyPickaxeDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }
        new public class SturdyPickaxeDataRow : Pickaxe.DataRow
        {
            public SturdyPickaxeDataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Overwrites the Pickaxe row's type name so loading builds a SturdyPickaxe.
                rowType = typeof(SturdyPickaxeDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                SturdyPickaxe sturdyPickaxe = new SturdyPickaxe();
                this.SetBaseItem(sturdyPickaxe);
                return sturdyPickaxe;
            }
        }
    }
}
