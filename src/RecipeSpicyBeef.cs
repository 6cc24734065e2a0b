/*
 * Declares the Spicy Beef recipe, one of the Stove3 recipes here, producing FoodSpicyBeef at
 * Cooking difficulty 64 from three ingredient types.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSpicyBeef
        : Recipe
    {
        public RecipeSpicyBeef()
        {
            this.name = "Spicy Beef";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 4 Foodstuff, 1 Livestock and 1 FireSeed, in that order; Rotisserie Chicken has the
            // first two entries alone on Stove1.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 4));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Livestock), 1));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(FireSeed), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 64;
            this.rarity = Rarity.Common;
            this.makes = new FoodSpicyBeef();
        }
    }
}
