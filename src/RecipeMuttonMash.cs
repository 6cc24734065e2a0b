/*
 * Declares the Mutton Mash recipe, a Stove1 Cooking recipe at difficulty 22 whose constructor
 * fills a fresh ingredient list and creates its FoodMuttonMash result.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeMuttonMash
        : Recipe
    {
        public RecipeMuttonMash()
        {
            this.name = "Mutton Mash";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 2 Foodstuff and 1 Livestock, the fewest Foodstuff of any Livestock recipe here;
            // Rotisserie Chicken and Spicy Beef need 4, the others 6.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Livestock), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 22;
            this.rarity = Rarity.Common;
            this.makes = new FoodMuttonMash();
        }
    }
}
