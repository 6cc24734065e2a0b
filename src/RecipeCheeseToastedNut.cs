/*
 * Recipe for Toasted Nut Cheese on Stove2 at Cooking difficulty 50.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCheeseToastedNut : Recipe
	{
		public RecipeCheeseToastedNut()
		{
			name = "Toasted Nut Cheese";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Three required pairs, all checked: 20 Foodstuff, 1 Wine and 1 Nuts; missing Nuts
			// alone makes HasIngredients return false.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 20));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Wine), 1));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Nuts), 1));

			skill = Stat.Cooking;
			difficulty = 50;
			rarity = Rarity.Common;
			makes = new FoodCheeseToastedNut();
		}
	}
}
