/*
 * Declares the Yellow Seed Bread recipe: Stove1, Cooking difficulty 30, producing
 * FoodYellowSeedBread.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeYellowSeedBread
        : Recipe
    {
        public RecipeYellowSeedBread()
        {
            this.name = "Yellow Seed Bread";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 6 Foodstuff and 1 YellowAgave; the only other recipe here that needs YellowAgave is
            // Yellow Noodle Soup.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 6));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(YellowAgave), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 30;
            this.rarity = Rarity.Common;
            this.makes = new FoodYellowSeedBread();
        }
    }
}
