/*
 * Declares the Good Ration recipe: Stove2, difficulty 40, needing only 8 Foodstuff.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeTrailRationGood
        : Recipe
    {
        public RecipeTrailRationGood()
        {
            this.name = "Good Ration";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 8));
            this.skill = Stat.Cooking;
            this.difficulty = 40;
            this.rarity = Rarity.Common;
            // 20 equals TrailRations.Good, so the constructor picks the Good branch: 3
            // baseFoodstuffs, value 50, nourishment 60 and wellbeing -2.
            this.makes = new TrailRations(20);
        }
    }
}
