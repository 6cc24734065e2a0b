/*
 * Declares the Yellow Noodle Soup recipe, a Stove3 recipe at difficulty 74 that turns three
 * ingredient types into FoodYellowNoodleSoup.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeYellowNoodleSoup
        : Recipe
    {
        public RecipeYellowNoodleSoup()
        {
            this.name = "Yellow Noodle Soup";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 6 Foodstuff, 1 YellowAgave and 1 Livestock; Yellow Seed Bread uses the same first
            // two entries without the Livestock, on Stove1.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 6));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(YellowAgave), 1));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Livestock), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 74;
            this.rarity = Rarity.Common;
            this.makes = new FoodYellowNoodleSoup();
        }
    }
}
