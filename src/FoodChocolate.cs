/*
 * A food item with no Init override; CreateDataRow saves it as a FoodChocolate.DataRow, and that
 * row's Extract turns it back into a new FoodChocolate.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodChocolate : Food
    {
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // Already visited: the stored row id is returned, so one object never gets two
                // rows.
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new FoodChocolate.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Records "Archmage.FoodChocolate+DataRow", the full nested type name, in rowType.
                rowType = typeof(FoodChocolate.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var d = new FoodChocolate();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
