/*
 * Declares the Rye Bread recipe: Stove1, difficulty 18, yielding FoodRyeBread, with all fields set
 * in the constructor and a new list for each instance.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeRyeBread
        : Recipe
    {
        public RecipeRyeBread()
        {
            this.name = "Rye Bread";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 2 Foodstuff and 1 Grains; Stone Bread uses 5 Foodstuff and 1 Grains on Stove2 at
            // difficulty 40.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Grains), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 18;
            this.rarity = Rarity.Common;
            this.makes = new FoodRyeBread();
        }
    }
}
