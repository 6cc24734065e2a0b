/*
 * Declares the Porridge recipe, cooked at Facilities.Fire rather than a stove, at difficulty 5,
 * the lowest here alongside Steam Rice.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipePorridge
        : Recipe
    {
        public RecipePorridge()
        {
            this.name = "Porridge";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Fire;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // The list has one entry, 2 Foodstuff, so no other ingredient type is needed.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.skill = Stat.Cooking;
            this.difficulty = 5;
            this.rarity = Rarity.Common;
            this.makes = new FoodPorridge();
        }
    }
}
