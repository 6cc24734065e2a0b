/*
 * Declares the Smoked Venison recipe, a Stove2 Cooking recipe at difficulty 50 that produces
 * FoodSmokedVenison.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSmokedVenison
        : Recipe
    {
        public RecipeSmokedVenison()
        {
            this.name = "Smoked Venison";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 4 Foodstuff and 1 MeatVenison; Venison Sausage uses the same MeatVenison with only 2
            // Foodstuff but needs Stove3 and difficulty 76.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 4));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(MeatVenison), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 50;
            this.rarity = Rarity.Common;
            this.makes = new FoodSmokedVenison();
        }
    }
}
