/*
 * A food item with no buff set here; CreateDataRow writes it to a FoodFlatbread.DataRow, and that
 * row's Extract makes a new FoodFlatbread.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodFlatbread : Food
    {
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            // Made only when this object is not yet in visitedObjects; SaveRow receives it with
            // this object, then SetBaseItemRow fills the base item fields.
            var row = new FoodFlatbread.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // rowType becomes "Archmage.FoodFlatbread+DataRow".
                rowType = typeof(FoodFlatbread.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var d = new FoodFlatbread();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
