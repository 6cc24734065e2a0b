/*
 * Declares the Pottage Surprise recipe, one of the Fire recipes here, which turns Foodstuff and
 * Honey into a FoodPottageSurprise at difficulty 15.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipePottageSurprise
        : Recipe
    {
        public RecipePottageSurprise()
        {
            this.name = "Pottage Surprise";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Fire;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 3 Foodstuff and 1 Honey, the same list as Glazed Root Vegetables, which needs Stove1
            // and difficulty 10 instead.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 3));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Honey), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 15;
            this.rarity = Rarity.Common;
            this.makes = new FoodPottageSurprise();
        }
    }
}
