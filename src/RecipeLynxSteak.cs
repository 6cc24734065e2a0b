/*
 * Declares the Lynx Steak recipe: a Stove2 recipe that turns Foodstuff and MeatLynx into a new
 * FoodLynxSteak, with all fields set by its constructor.
 */
namespace Archmage
{
    //Written by DataImporter.
    //Located at DesignData/__Exported/DataImporter/RecipeData.xlsx
    public class RecipeLynxSteak
        : Recipe
    {
        public RecipeLynxSteak()
        {
            this.name = "Lynx Steak";
            this.type = typeof(Food);
            this.requiredFacilities = Facilities.Stove2;
            this.requiredIngredients = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, System.Int32>>();
            // The same MeatLynx as RecipeLynxJerky plus 2 Foodstuff, with Stove2 and difficulty 46
            // in place of Stove1 and 16.
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(Foodstuff), 2));
            this.requiredIngredients.Add(new System.Collections.Generic.KeyValuePair<System.Type, System.Int32>(typeof(MeatLynx), 1));
            this.skill = Stat.Cooking;
            this.difficulty = 46;
            this.rarity = Rarity.Common;
            this.makes = new FoodLynxSteak();
        }
    }
}
