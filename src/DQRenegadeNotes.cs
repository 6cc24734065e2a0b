/*
 * A quest item whose text, icon, weight, value and behavior flags are set in its constructor;
 * saving stores only the base item fields.
 */
namespace Archmage
{
    public class DQRenegadeNotes : Item
    {
        /// <summary>
        /// Extract calls this constructor on load, so these values are set here before SetBaseItem
        /// applies the saved base fields.
        /// </summary>
        public DQRenegadeNotes()
        {
            helpText = "A collection of notes for the Renegades. Give these to the red haired child at the Glassmaker's workshop.";
            flavorText = "The filthy notes have clearly been passed between many hands.";
            genericTerm = "notes";
            baseValue = 1;
            // Clicking, consuming, equipping and encounter use are all switched off for these
            // notes.
            useOnClick = false;
            canConsume = false;
            canEquip = false;
            tags = new System.Collections.Generic.List<ItemTag> { ItemTag.Book };
            icon = "Book Biography";
            storageType = StorageType.General;
            weight = 1;
            canUseInEncounter = false;
            unit = "stack";
            acquireAction = AcquireAction.Forage;
            canPickUp = true;
            removeOnBroken = false;
            material = Material.Other;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow newRow = new DataRow();
            GameSaveSystem.SaveRow(newRow, this);
            newRow.SetBaseItemRow(this);
            return newRow.id;
        }

        public override void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            // Adds nothing beyond the base item's reference handling.
            base.FillReference(row);
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                DQRenegadeNotes newItem = new DQRenegadeNotes();
                SetBaseItem(newItem);
                return newItem;
            }
        }
    }
}
