/*
 * Declares the Scorpion Surprise recipe, a Stove2 Cooking recipe at difficulty 42 that yields a
 * new FoodScorpionSurprise for each recipe instance.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeScorpionSurprise
        : Recipe
    {
        public RecipeScorpionSurprise()
        {
            this.name = "Scorpion Surprise";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 6 Foodstuff plus 1 MeatScorpion; MeatScorpion appears only in this recipe among
            // these files.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 6));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(MeatScorpion), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 42;
            this.rarity = Rarity.Common;
            this.makes = new FoodScorpionSurprise();
        }
    }
}
