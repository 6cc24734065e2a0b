/*
 * Declares RecipeRackofRibs, the Rack of Ribs recipe, a Stove2 Cooking recipe whose constructor
 * fills its fields and creates its FoodRackofRibs result.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeRackofRibs
        : Recipe
    {
        public RecipeRackofRibs()
        {
            this.name = "Rack of Ribs";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 6));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Livestock), 1));
            this.skill = Stat.Cooking;
            // At 60 this is the highest difficulty among the Stove2 recipes in these files, which
            // span 40 to 60.
            this.difficulty = 60;
            this.rarity = Rarity.Common;
            this.makes = new FoodRackofRibs();
        }
    }
}
