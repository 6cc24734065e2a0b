/*
 * Declares the Venison Sausage recipe, a Stove3 Cooking recipe at difficulty 76 that yields
 * FoodVenisonSausage.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeVenisonSausage
        : Recipe
    {
        public RecipeVenisonSausage()
        {
            this.name = "Venison Sausage";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Just 2 Foodstuff with the MeatVenison, fewer than Smoked Venison's 4, though this
            // recipe needs Stove3 and a higher difficulty.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(MeatVenison), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 76;
            this.rarity = Rarity.Common;
            this.makes = new FoodVenisonSausage();
        }
    }
}
