/*
 * Defines an upgraded thieves' tools item with quality 2, a 0.1 break chance, a +10 trap-disarming
 * bonus and Rare rarity. Both description strings are built in the constructor from the rarity and
 * useEffect. The save row derives from ThievesTools.DataRow, and Extract calls this constructor,
 * so nothing beyond the shared item fields needs saving.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class EngravedThievesTools : ThievesTools
    {
        /// <summary>
        /// Used only in the constructor to colour the "Engraved" label.
        /// </summary>
        private Rarity rarity;

        public EngravedThievesTools() : base()
        {
            rarity = Rarity.Rare;
            
            quality = 2;
            breakChance = 0.1f;
            useEffect = 10;
            baseValue = 1000;

            // With quality 2 the id becomes "ITEMTHIEVESTOOLS_2".
            id = "ITEMTHIEVESTOOLS_" + quality;
            name = "Engraved Thieves Tools";
            icon = "thievesToolsEngraved";

            string rarityString = "Engraved";
            itemSpecificText = Tag.Rarity(rarityString, rarity) + "\n" + Tag.GoodBadNumber(useEffect, false, false) + " to disarming traps.";
            // The brief text gets the rarity label only when the rarity's integer value is above
            // zero; otherwise it begins with the bonus number.
            itemSpecificBriefText = ((int)rarity > 0 ? Tag.Rarity(rarityString + "! ", rarity) : "") + Tag.GoodBadNumber(useEffect, false, false) + " to disarming traps.";
        }
        protected override string GetDesignDataName()
        {
            return "EngravedThievesTools";
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            EngravedThievesToolsDataRow data = new EngravedThievesToolsDataRow();
            GameSaveSystem.SaveRow(data, this);
            data.SetBaseItemRow(this);
            return data.id;
        }
        public class EngravedThievesToolsDataRow : ThievesTools.DataRow
        {
            public EngravedThievesToolsDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(EngravedThievesToolsDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                EngravedThievesTools loadedItem = new EngravedThievesTools();
                SetBaseItem(loadedItem);
                return loadedItem;
            }
        }
    }
}
