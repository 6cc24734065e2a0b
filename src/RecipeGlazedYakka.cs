/*
 * Declares the Glazed Yakka recipe, a Recipe subclass that needs Stove3 and three ingredient
 * types, with all of its fields set in the constructor.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeGlazedYakka
        : Recipe
    {
        public RecipeGlazedYakka()
        {
            this.name = "Glazed Yakka";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove3;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 6));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Honey), 1));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(MeatYakka), 1));
            this.skill = Stat.Cooking;
            // At 90 this is the highest difficulty among the recipes in these files; the other
            // Stove3 recipes here range from 60 to 76.
            this.difficulty = 90;
            this.rarity = Rarity.Common;
            this.makes = new FoodGlazedYakka();
        }
    }
}
