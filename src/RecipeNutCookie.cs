/*
 * Declares the Nut Cookie recipe: Stove1, Cooking difficulty 15, Common rarity, producing
 * FoodNutCookie from Foodstuff and Nuts.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeNutCookie
        : Recipe
    {
        /// <summary>
        /// Each construction builds a new ingredient list and a new FoodNutCookie, so separate
        /// instances share neither.
        /// </summary>
        public RecipeNutCookie()
        {
            this.name = "Nut Cookie";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Two Foodstuff and one Nuts; Nuts appears in no other recipe in these files.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Nuts), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 15;
            this.rarity = Rarity.Common;
            this.makes = new FoodNutCookie();
        }
    }
}
