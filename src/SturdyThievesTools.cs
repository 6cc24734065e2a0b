/*
 * Upgrades ThievesTools to the Uncommon, quality 1 version. The base constructor fills in the
 * Common set first, then this one replaces the rarity, break chance, bonus, value, id, name, icon
 * and both description texts. Saving uses a row derived from ThievesTools.DataRow under its own
 * type name.
 */
using System;
using Archmage;

namespace Archmage
{
    [Serializable()]
    public class SturdyThievesTools : ThievesTools
    {
        /// <summary>
        /// A private field of this class. ThievesTools keeps a separate private rarity that this
        /// class cannot see, and the base constructor sets that one to Common.
        /// </summary>
        private Rarity rarity;

        public SturdyThievesTools() : base()
        {
            this.rarity = Rarity.Uncommon;
            this.quality = 1;
            breakChance = 15;
            useEffect = 7;
            baseValue = 500;
            // quality is set first, so the id comes out as "ITEMTHIEVESTOOLS_1".
            id = "ITEMTHIEVESTOOLS_" + this.quality;
            name = "Sturdy Thieves Tools";
            icon = "thievesToolsSturdy";
            string qualityAdjectiveText = "Sturdy";
            // useEffect is 7 by this point, so both texts show 7 to disarming traps.
            itemSpecificText = Tag.Rarity(qualityAdjectiveText, rarity) + "\n" + Tag.GoodBadNumber(useEffect, false, false) + " to disarming traps.";
            // The "Sturdy! " prefix appears only when the rarity's underlying value is above 0;
            // otherwise the brief text starts with the number.
            itemSpecificBriefText = (rarity > 0 ? Tag.Rarity(qualityAdjectiveText + "! ", rarity) : "") + Tag.GoodBadNumber(useEffect, false, false) + " to disarming traps.";
        }

        override protected string GetDesignDataName()
        {
            return "SturdyThievesTools";
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            SturdyThievesToolsDataRow dataRow = new SturdyThievesToolsDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }

        new public class SturdyThievesToolsDataRow : ThievesTools.DataRow
        {
            public SturdyThievesToolsDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(SturdyThievesToolsDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                SturdyThievesTools sturdyThievesTools = new SturdyThievesTools();
                this.SetBaseItem(sturdyThievesTools);
                return sturdyThievesTools;
            }
        }
    }
}
