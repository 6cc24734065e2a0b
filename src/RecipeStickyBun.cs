/*
 * Declares the Sticky Bun recipe, a Stove2 Cooking recipe at difficulty 50 that yields
 * FoodStickyBun.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeStickyBun
        : Recipe
    {
        public RecipeStickyBun()
        {
            this.name = "Sticky Bun";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 5 Foodstuff and 1 Honey; Honey is also needed by Glazed Root Vegetables, Glazed
            // Yakka and Pottage Surprise.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 5));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Honey), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 50;
            this.rarity = Rarity.Common;
            this.makes = new FoodStickyBun();
        }
    }
}
