/*
 * Declares the Red Stirfry recipe, a Stove3 Cooking recipe at difficulty 70 that produces
 * FoodRedStirfry from three ingredient types; each instance gets its own ingredient list and its
 * own result object.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeRedStirfry
        : Recipe
    {
        public RecipeRedStirfry()
        {
            this.name = "Red Stirfry";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // Entries are added in the order 8 Foodstuff, 1 LemonGrass, 1 FireSeed, giving this
            // list three type-count pairs.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 8));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(LemonGrass), 1));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(FireSeed), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 70;
            this.rarity = Rarity.Common;
            this.makes = new FoodRedStirfry();
        }
    }
}
