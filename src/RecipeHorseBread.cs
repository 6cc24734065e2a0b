/*
 * Declares the Horsebread recipe, a cheap Stove1 Cooking recipe whose constructor sets the name,
 * facility, ingredients, difficulty, rarity and the FoodHorsebread it yields.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeHorseBread
        : Recipe
    {
        public RecipeHorseBread()
        {
            this.name = "Horsebread";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Same ingredient list as RecipeRyeBread (2 Foodstuff, 1 Grains); the two differ only
            // in name, difficulty (8 versus 18) and result.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Grains), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 8;
            this.rarity = Rarity.Common;
            this.makes = new FoodHorsebread();
        }
    }
}
