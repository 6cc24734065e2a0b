/*
 * Defines a consumable item that clears the Bleed buff from the player when used outside battle,
 * setting an effect value of 10. Its nested row saves and restores only the shared item fields, so
 * every instance loads back as a plain new Bandage.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class Bandage : ItemRemoveBuff
    {
        public Bandage() : base()
        {
            useEffect = 10;
            buffToRemove = BuffType.Bleed;
        }
        public override ulong CreateDataRow()
        {
            // If visitedObjects already holds this object, its stored row id is returned, so an
            // item reached twice in one save gets one row.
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
                Bandage loadedItem = new Bandage();
                SetBaseItem(loadedItem);
                return loadedItem;
            }
        }
    }
}
