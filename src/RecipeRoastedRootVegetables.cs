/*
 * Declares the Roasted Root Vegetables recipe, a Stove1 recipe at difficulty 6 that yields
 * FoodRoastedRootVegetables.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeRoastedRootVegetables
        : Recipe
    {
        public RecipeRoastedRootVegetables()
        {
            this.name = "Roasted Root Vegetables";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Only 3 Foodstuff; Glazed Root Vegetables adds one Honey to this list and raises the
            // difficulty to 10.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 3));
            this.skill = Stat.Cooking;
            this.difficulty = 6;
            this.rarity = Rarity.Common;
            this.makes = new FoodRoastedRootVegetables();
        }
    }
}
