/*
 * Declares the Vegetable Stew recipe, cooked at Facilities.Fire with difficulty 10, producing
 * FoodVegetableStew.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeVegetableStew
        : Recipe
    {
        public RecipeVegetableStew()
        {
            this.name = "Vegetable Stew";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Fire;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 2 Foodstuff and 1 Garlic; Pigeon Pie is the only other recipe here that uses Garlic,
            // with 10 Foodstuff on Stove1.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Garlic), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 10;
            this.rarity = Rarity.Common;
            this.makes = new FoodVegetableStew();
        }
    }
}
