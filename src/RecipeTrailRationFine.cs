/*
 * Declares the Fine Ration recipe, a Stove3 recipe at difficulty 60 that needs 10 Foodstuff and 1
 * Herbs.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeTrailRationFine
        : Recipe
    {
        public RecipeTrailRationFine()
        {
            this.name = "Fine Ration";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 10));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Herbs), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 60;
            this.rarity = Rarity.Common;
            // 40 equals TrailRations.Fine, so the result gets baseValue 100, 4 baseFoodstuffs,
            // nourishment 70 and wellbeing -1, plus the Fine icon and name from Initialize.
            this.makes = new TrailRations(40);
        }
    }
}
