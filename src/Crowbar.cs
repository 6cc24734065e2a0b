/*
 * Defines a crowbar gear item whose description states the stamina saved when bashing in doors.
 * The staminaCost fraction feeds Benefit, which the constructor uses for the description. Save
 * rows carry only the shared item fields, and loading rebuilds the item through its constructor.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class Crowbar : Gear
    {
        /// <summary>
        /// A fraction of the normal cost, shown by Benefit as a percentage.
        /// </summary>
        public readonly float staminaCost = 0.5f;

        public Crowbar()
        {
            breakChance = 50;
            baseValue = 50;
            itemSpecificText = "Bashing in doors costs " + Benefit() + ".";
        }
        
        /// <summary>
        /// Converts staminaCost to a percentage: 0.5 × 100 gives "50", so the text reads "50% less"
        /// followed by the stamina icon.
        /// </summary>
        public string Benefit()
        {
            return Tag.Highlight((staminaCost * 100).ToString()) + "% less " + Tag.IconStamina() ;
        }
        protected override string GetDesignDataName()
        {
            return "Crowbar";
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            DataRow data = new DataRow();
            GameSaveSystem.SaveRow(data, this);
            data.SetBaseItemRow(this);
            return data.id;
        }
        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Crowbar loadedItem = new Crowbar();
                SetBaseItem(loadedItem);
                return loadedItem;
            }
        }
    }
}
