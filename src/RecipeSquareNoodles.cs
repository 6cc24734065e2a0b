/*
 * Declares the Square Noodles recipe, a Stove3 recipe at difficulty 65 producing
 * FoodSquareNoodles.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSquareNoodles
        : Recipe
    {
        public RecipeSquareNoodles()
        {
            this.name = "Square Noodles";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Only 8 Foodstuff, the same list as Long Noodles, which needs Stove1 and difficulty
            // 30.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 8));
            this.skill = Stat.Cooking;
            this.difficulty = 65;
            this.rarity = Rarity.Common;
            this.makes = new FoodSquareNoodles();
        }
    }
}
