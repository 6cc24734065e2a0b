/*
 * A food item with no Init override whose CreateDataRow makes at most one row per object while
 * visitedObjects holds it, and whose nested row rebuilds a FoodCheeseCrimson.
 */
using Archmage;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FoodCheeseCrimson : Food
    {
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // Seen already: the stored id is reused, so every reference to this object points
                // at the same row.
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new FoodCheeseCrimson.DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Stores the full nested type name, "Archmage.FoodCheeseCrimson+DataRow", in
                // rowType.
                rowType = typeof(FoodCheeseCrimson.DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var d = new FoodCheeseCrimson();
                SetBaseItem(d);
                return d;
            }
        }
    }
}
