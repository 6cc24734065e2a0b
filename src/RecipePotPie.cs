/*
 * Declares the Pot Pie recipe: Stove1, difficulty 28, producing FoodPotPie from a constructor that
 * fills in every recipe field.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipePotPie
        : Recipe
    {
        public RecipePotPie()
        {
            this.name = "Pot Pie";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Ten Foodstuff and nothing else, unlike Pigeon Pie, which pairs the same 10 Foodstuff
            // with one Garlic.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 10));
            this.skill = Stat.Cooking;
            this.difficulty = 28;
            this.rarity = Rarity.Common;
            this.makes = new FoodPotPie();
        }
    }
}
