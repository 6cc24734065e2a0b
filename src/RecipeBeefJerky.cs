/*
 * Recipe making FoodBeefJerky from one Livestock on Stove1 at Cooking difficulty 30; with a single
 * entry, HasIngredients depends only on that Livestock count.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeBeefJerky : Recipe
	{
		public RecipeBeefJerky()
		{
			name = "Beef Jerky";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Livestock), 1));

			skill = Stat.Cooking;
			difficulty = 30;
			rarity = Rarity.Common;
			makes = new FoodBeefJerky();
		}
	}
}
