/*
 * Declares the Steam Rice recipe: Stove1, difficulty 5, producing a FoodSteamRice that is created
 * along with each recipe instance.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSteamRice
        : Recipe
    {
        public RecipeSteamRice()
        {
            this.name = "Steam Rice";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // A single 2 Foodstuff entry; no other ingredient type is listed.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.skill = Stat.Cooking;
            this.difficulty = 5;
            this.rarity = Rarity.Common;
            this.makes = new FoodSteamRice();
        }
    }
}
