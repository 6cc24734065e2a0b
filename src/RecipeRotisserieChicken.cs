/*
 * Declares the Rotisserie Chicken recipe, a Stove1 Cooking recipe at difficulty 32 whose result is
 * FoodRotisserieChicken.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeRotisserieChicken
        : Recipe
    {
        public RecipeRotisserieChicken()
        {
            this.name = "Rotisserie Chicken";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 4 Foodstuff and 1 Livestock; Spicy Beef starts from the same two entries, adds
            // FireSeed and moves to Stove3 at difficulty 64.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 4));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Livestock), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 32;
            this.rarity = Rarity.Common;
            this.makes = new FoodRotisserieChicken();
        }
    }
}
