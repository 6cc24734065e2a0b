/*
 * Saves and restores the Art item: CreateDataRow writes a DataRow and returns its id, and
 * DataRow.Extract creates a blank Art that SetBaseItem fills from the saved base item fields.
 */
using Defiance.SaveSystem;

namespace Archmage;

public class Art : Item
{
    public override ulong CreateDataRow()
    {
        // Repeat calls return the stored id instead of making a second row.
        if (GameSaveSystem.visitedObjects.ContainsKey(this))
            return GameSaveSystem.visitedObjects[this];

        DataRow dataRow = new DataRow();

        GameSaveSystem.SaveRow(dataRow, this);
            
        dataRow.SetBaseItemRow(this);

        return dataRow.id;
    }

    public class DataRow : ItemDataRow
    {
        public DataRow()
        {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
        }

        public override ISaveable Extract()
        {
            Art item = new Art();
            SetBaseItem(item);
            return item;
        }
    }
}
