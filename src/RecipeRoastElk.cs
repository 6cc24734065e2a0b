/*
 * Declares the Roast Elk recipe, which needs Stove3 and difficulty 72 and yields a new
 * FoodRoastElk, with Cooking skill and Common rarity like every recipe here.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeRoastElk
        : Recipe
    {
        public RecipeRoastElk()
        {
            this.name = "Roast Elk";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 4 Foodstuff and 1 MeatElk; MeatElk is used by no other recipe in these files.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 4));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(MeatElk), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 72;
            this.rarity = Rarity.Common;
            this.makes = new FoodRoastElk();
        }
    }
}
