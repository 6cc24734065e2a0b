/*
 * Defines a high-value towel variant that keeps Towel's setup and replaces its value, name, id,
 * icon and texts. Gear.CreateGear returns this class for GearType.Towel. Its save row derives
 * directly from Item.ItemDataRow, and Extract calls this constructor, so the fixed values are
 * restored without being stored.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class FluffyTowel : Towel
    {
        /// <summary>
        /// base() runs first, and the fields below then overwrite what it set.
        /// </summary>
        public FluffyTowel() : base()
        {
            baseValue = 42000;
            name = "Fluffy Towel";
            // Every FluffyTowel gets this same fixed id.
            id = "FluffyTowel";
            icon = "towelFluffy";
            helpText = "Reminds you of home. Its greatness is surpassed only by its fluffiness. Increases wellbeing when camping.";
            flavorText = "Clearly states you are a person to be reckoned with.";
        }
        protected override string GetDesignDataName()
        {
            return "FluffyTowel";
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            FluffyTowelDataRow data = new FluffyTowelDataRow();
            GameSaveSystem.SaveRow(data, this);
            data.SetBaseItemRow(this);
            return data.id;
        }

        /// <summary>
        /// Derives from Item.ItemDataRow, not from a Towel row type.
        /// </summary>
        public class FluffyTowelDataRow : Item.ItemDataRow
        {
            public FluffyTowelDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FluffyTowelDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                FluffyTowel loadedItem = new FluffyTowel();
                SetBaseItem(loadedItem);
                return loadedItem;
            }
        }
    }
}
