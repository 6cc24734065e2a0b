/*
 * A food item with no buff set here; CreateDataRow writes it into the save system as a
 * FoodBreastmilk.DataRow, and that row's Extract makes a new FoodBreastmilk.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodBreastmilk : Food
    {
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new FoodBreastmilk.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                // Every new row takes the next id from GetNextId, and that id is what
                // CreateDataRow returns.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FoodBreastmilk.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                // Extract always creates a fresh FoodBreastmilk, so a loaded row keeps its
                // concrete food type; SetBaseItem is handed that instance before it is returned.
                var d = new FoodBreastmilk();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
