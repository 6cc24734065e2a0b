/*
 * Declares the Long Noodles recipe, which needs only Foodstuff on Stove1 and yields a
 * FoodLongNoodles created along with the recipe.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeLongNoodles
        : Recipe
    {
        public RecipeLongNoodles()
        {
            this.name = "Long Noodles";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // A single entry of 8 Foodstuff; RecipeSquareNoodles asks for the same list but on
            // Stove3 at difficulty 65.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 8));
            this.skill = Stat.Cooking;
            this.difficulty = 30;
            this.rarity = Rarity.Common;
            this.makes = new FoodLongNoodles();
        }
    }
}
