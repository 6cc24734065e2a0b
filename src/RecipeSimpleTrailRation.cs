/*
 * Declares the Simple Ration recipe, a Stove1 recipe at difficulty 10 that needs only 4 Foodstuff.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSimpleTrailRation
        : Recipe
    {
        public RecipeSimpleTrailRation()
        {
            this.name = "Simple Ration";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 4));
            this.skill = Stat.Cooking;
            this.difficulty = 10;
            this.rarity = Rarity.Common;
            // 10 equals TrailRations.Simple, so the result takes the Simple branch: 2
            // baseFoodstuffs, value 35, nourishment 50 and wellbeing -3.
            this.makes = new TrailRations(10);
        }
    }
}
