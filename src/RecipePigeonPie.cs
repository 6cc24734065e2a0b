/*
 * Declares the Pigeon Pie recipe, a Stove1 Cooking recipe at difficulty 26 whose constructor sets
 * every field and creates its FoodPigeonPie result.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipePigeonPie
        : Recipe
    {
        public RecipePigeonPie()
        {
            this.name = "Pigeon Pie";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 10 Foodstuff plus 1 Garlic; 10 is the largest Foodstuff count in these files, shared
            // with Pot Pie and Fine Ration.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 10));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Garlic), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 26;
            this.rarity = Rarity.Common;
            this.makes = new FoodPigeonPie();
        }
    }
}
