/*
 * Defines the towel gear item: its constructor sets fixed values, and a nested DataRow saves and
 * restores it.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Towel is a basic gear item.
    /// </summary>
    public class Towel : Gear
    {
        public Towel()
        {
            baseValue = 42;
            helpText = "An old towel that reminds you of home.";
            flavorText = "One of the most useful things an adventurer could carry.";
            icon = "towel";
            id = "ITEMTOWEL";
            name = "Towel";
        }

        /// <summary>
        /// Each derived type of item should return a unique string
        /// by overriding this method.
        /// </summary>
        protected override string GetDesignDataName() => "Towel";

        public override ulong CreateDataRow()
        {
            // An object already written during this save returns its existing row id, so shared
            // references produce only one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);

            return row.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                // Each row takes a fresh id from GameSaveSystem and records its own type name in
                // rowType.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Towel.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The parameterless constructor fills in the fixed towel values before SetBaseItem
                // applies the saved base fields.
                Towel item = new Towel();
                SetBaseItem(item);

                return item;
            }
        }
    }
}
