/*
 * A food item with no buff set here; it is saved once per visit through visitedObjects as a
 * FoodCheeseStone.DataRow, and that row's Extract makes a new FoodCheeseStone.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodCheeseStone : Food
    {
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            // First visit only: SaveRow gets the fresh row and this object, then SetBaseItemRow
            // fills in the base item fields before the id is returned.
            var row = new FoodCheeseStone.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                // Each new row draws the next id from GetNextId.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(FoodCheeseStone.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var d = new FoodCheeseStone();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
