/*
 * Defines an upgraded hatchet that inherits Hatchet's setup and then replaces its value, break
 * chance, bonus-resource chance and display fields. It saves through a row derived from
 * HatchetDataRow. Extract calls this constructor again, so all of these fixed values come back on
 * load without being stored.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class EngravedHatchet : Hatchet
    {
        /// <summary>
        /// base() runs first and sets the plain Hatchet values, which are then overwritten here.
        /// </summary>
        public EngravedHatchet() : base()
        {
            baseValue = 2200;
            breakChance = 0;
            // A chance on the same float field Hatchet declares, here 30 instead of 0.
            chanceForBonusResources = 30;

            name = "Engraved Hatchet";
            // Replaces the "HATCHET" id set by the base constructor.
            id = "EngravedHatchet";
            icon = "hatchetEngraved";
            helpText = "A tool for harvesting wood. This enchanted tool: reduces harvesting time, provides a chance at bonus resources, and is very unlikely to break.";
        }
        protected override string GetDesignDataName()
        {
            return "EngravedHatchet";
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            EngravedHatchetDataRow data = new EngravedHatchetDataRow();
            GameSaveSystem.SaveRow(data, this);
            data.SetBaseItemRow(this);
            return data.id;
        }

        public class EngravedHatchetDataRow : HatchetDataRow
        {
            public EngravedHatchetDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(EngravedHatchetDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                EngravedHatchet loadedItem = new EngravedHatchet();
                SetBaseItem(loadedItem);
                return loadedItem;
            }
        }
    }
}
