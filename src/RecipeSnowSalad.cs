/*
 * Declares the Snow Salad recipe: Stove1, difficulty 18, yielding FoodSnowSalad; its constructor
 * sets every field and builds a new ingredient list, so no two instances share one.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSnowSalad
        : Recipe
    {
        public RecipeSnowSalad()
        {
            this.name = "Snow Salad";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 3 Foodstuff and 1 SnowMoss; SnowMoss is used only here among these recipes.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 3));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(SnowMoss), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 18;
            this.rarity = Rarity.Common;
            this.makes = new FoodSnowSalad();
        }
    }
}
