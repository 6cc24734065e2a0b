/*
 * Declares RecipeLegofLamb, the Leg of Lamb recipe: Stove2, Cooking skill, difficulty 55,
 * producing FoodLegofLamb from Foodstuff and Livestock.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeLegofLamb
        : Recipe
    {
        public RecipeLegofLamb()
        {
            this.name = "Leg of Lamb";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Six Foodstuff and one Livestock, the same list as RecipeRackofRibs, which differs
            // only by its difficulty of 60, its name and its result.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 6));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Livestock), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 55;
            this.rarity = Rarity.Common;
            this.makes = new FoodLegofLamb();
        }
    }
}
