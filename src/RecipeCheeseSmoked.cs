/*
 * Recipe for Smoked Cheese on Stove3 at Cooking difficulty 70, the hardest of the wine cheeses.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCheeseSmoked : Recipe
	{
		public RecipeCheeseSmoked()
		{
			name = "Smoked Cheese";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove3;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Same 20 Foodstuff and 1 Wine as Sharp Cheese.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 20));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Wine), 1));

			skill = Stat.Cooking;
			difficulty = 70;
			rarity = Rarity.Common;
			makes = new FoodCheeseSmoked();
		}
	}
}
