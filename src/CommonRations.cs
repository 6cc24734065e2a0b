/*
 * Defines a food item with fixed stats and its save row. CreateDataRow copies the Food fields into
 * a nested DataRow. Extract rebuilds the item, then overwrites the constructor defaults with the
 * saved values.
 */
using Defiance;
using Defiance.SaveSystem;
namespace Archmage {
	public class CommonRations : Food {
		public CommonRations() {
			baseFoodstuffs = 1;
			baseValue = 60;
            nourishment = 30;
            wellbeing = -4;
			icon = "rationsCommon";

            id = "ITEMCOMMONRATIONS";
            name = "Common Rations Good";
			flavorText = "Dense bread and sliver of cheese. Travels well; tastes less-terrible.";
		}
        protected override string GetDesignDataName()
		{
			return "TrailRations";
		}
        public override ulong CreateDataRow()
        {
            // If this object already has an id in visitedObjects, that id is returned and no
            // second row is written.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);

            return row.id;
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow()
			{
				// FoodDataRow's constructor runs first and has already drawn an id and set
				// rowType; these two lines replace both with values for this row.
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(DataRow).ToString();
			}
            public override ISaveable Extract()
            {
                CommonRations item = new CommonRations();
                SetBaseItem(item);

                return item;
            }
        }
	}
}
