/*
 * Declares the Seafood Souffle recipe: Stove1, difficulty 36, producing FoodSeafoodSouffle from
 * Foodstuff and Fish, all set in its constructor.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeSeafoodSouffle
        : Recipe
    {
        public RecipeSeafoodSouffle()
        {
            this.name = "Seafood Souffle";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // 4 Foodstuff and 1 Fish; Fish is needed by no other recipe in these files.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 4));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Fish), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 36;
            this.rarity = Rarity.Common;
            this.makes = new FoodSeafoodSouffle();
        }
    }
}
