/*
 * Declares the Spicy Vegetable Stew recipe, a Fire recipe at difficulty 17, the highest of the
 * Fire recipes here, producing FoodSpicyVegetableStew.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSpicyVegetableStew
        : Recipe
    {
        public RecipeSpicyVegetableStew()
        {
            this.name = "Spicy Vegetable Stew";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Fire;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 2 Foodstuff and 1 FireSeed; Vegetable Stew has the same Foodstuff count but takes
            // Garlic in place of FireSeed.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(FireSeed), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 17;
            this.rarity = Rarity.Common;
            this.makes = new FoodSpicyVegetableStew();
        }
    }
}
