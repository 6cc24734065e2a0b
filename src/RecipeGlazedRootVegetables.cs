/*
 * Defines the Glazed Root Vegetables cooking recipe: a Recipe subclass whose constructor fills in
 * every recipe field, so each new instance carries its own ingredient list and its own
 * FoodGlazedRootVegetables result.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeGlazedRootVegetables
        : Recipe
    {
        public RecipeGlazedRootVegetables()
        {
            this.name = "Glazed Root Vegetables";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            // Each entry pairs an item type with a count, kept in the order added: here 3
            // Foodstuff, then 1 Honey.
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 3));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Honey), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 10;
            this.rarity = Rarity.Common;
            this.makes = new FoodGlazedRootVegetables();
        }
    }
}
