/*
 * Declares the Stone Bread recipe: Stove2, difficulty 40, producing FoodStoneBread, with each
 * instance building its own ingredient list.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeStoneBread
        : Recipe
    {
        public RecipeStoneBread()
        {
            this.name = "Stone Bread";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 5 Foodstuff and 1 Grains; Grains also appears in Horsebread and Rye Bread, both
            // Stove1 recipes with 2 Foodstuff.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 5));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Grains), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 40;
            this.rarity = Rarity.Common;
            this.makes = new FoodStoneBread();
        }
    }
}
