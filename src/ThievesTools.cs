/*
 * Defines basic thieves' tools with a rarity, a quality and a trap-disarming bonus, and builds
 * both a full and a brief description from them. SturdyThievesTools derives from it and replaces
 * these values after this constructor runs. Saving follows the shared pattern: CreateDataRow
 * writes one row per item, and Extract rebuilds a default ThievesTools.
 */
using System;
using Archmage;

namespace Archmage
{
    [Serializable()]
    public class ThievesTools : Gear
    {
        private Rarity rarity;

        public ThievesTools() : base()
        {
            this.rarity = Rarity.Common;
            this.quality = 0;
            breakChance = 30;
            useEffect = 5;
            baseValue = 250;
            // With quality 0 the id is "ITEMTHIEVESTOOLS_0", so quality must be set before this
            // line.
            id = "ITEMTHIEVESTOOLS_" + this.quality;
            name = "Thieves Tools";
            helpText = "Everything you need to disarm a trap: a small file, mirror, narrow-bladed scissors, and a pair of pliers.";
            flavorText = "\"May Mabaran devour the lamps of the night and shroud my tools in shadow and silence.\" - Traditional thieves' blessing";
            string qualityAdjectiveText = "Common";
            // The full text puts the rarity-tagged "Common" on one line, then useEffect, 5, as a
            // tagged number followed by " to disarming traps."
            itemSpecificText = Tag.Rarity(qualityAdjectiveText, rarity) + "\n" + Tag.GoodBadNumber(useEffect, false, false) + " to disarming traps.";
            // The brief text adds the "Common! " tag only when the rarity's underlying value is
            // above 0, so its output depends on how Rarity.Common is numbered.
            itemSpecificBriefText = (rarity > 0 ? Tag.Rarity(qualityAdjectiveText + "! ", rarity) :  "") + Tag.GoodBadNumber(useEffect, false, false) + " to disarming traps.";
        }

        override protected string GetDesignDataName()
        {
            return "ThievesTools";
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
                rowType = typeof(ThievesTools.DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                ThievesTools thievesTools = new ThievesTools();
                this.SetBaseItem(thievesTools);
                return thievesTools;
            }
        }
    }
}
