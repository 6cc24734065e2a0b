/*
 * Declares the Root Crisps recipe: Stove1, Cooking difficulty 20, Common rarity, producing a
 * FoodRootCrisps.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeRootCrisps
        : Recipe
    {
        public RecipeRootCrisps()
        {
            this.name = "Root Crisps";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // A single entry of 2 Foodstuff, the same list as Porridge and Steam Rice, which
            // differ in facility or difficulty.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.skill = Stat.Cooking;
            this.difficulty = 20;
            this.rarity = Rarity.Common;
            this.makes = new FoodRootCrisps();
        }
    }
}
