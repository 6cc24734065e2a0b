/*
 * Declares the Green Stirfry recipe: cooked on Stove1 from Foodstuff and LemonGrass, it produces a
 * new FoodGreenStirfy each time the recipe is constructed.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeGreenStirfry
        : Recipe
    {
        public RecipeGreenStirfry()
        {
            this.name = "Green Stirfry";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 8 Foodstuff plus 1 LemonGrass; RecipeRedStirfry has these same two entries with the
            // same counts, adds FireSeed and needs Stove3.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 8));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(LemonGrass), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 38;
            this.rarity = Rarity.Common;
            this.makes = new FoodGreenStirfy();
        }
    }
}
