/*
 * Declares the Lynx Jerky recipe, a Stove1 recipe with Cooking skill, Common rarity and difficulty
 * 16, producing FoodLynxJerky.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeLynxJerky
        : Recipe
    {
        public RecipeLynxJerky()
        {
            this.name = "Lynx Jerky";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove1;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // The only entry is one MeatLynx; it is the only recipe in these files whose list has
            // no Foodstuff entry.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(MeatLynx), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 16;
            this.rarity = Rarity.Common;
            this.makes = new FoodLynxJerky();
        }
    }
}
