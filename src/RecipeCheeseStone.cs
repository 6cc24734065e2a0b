/*
 * Recipe for Stone Cheese on Stove3 at Cooking difficulty 50.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCheeseStone : Recipe
	{
		public RecipeCheeseStone()
		{
			name = "Stone Cheese";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove3;

			// Each instance builds its own list, so changing one recipe's ingredients leaves other
			// instances alone.
			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 20));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Wine), 1));

			skill = Stat.Cooking;
			difficulty = 50;
			rarity = Rarity.Common;
			makes = new FoodCheeseStone();
		}
	}
}
