/*
 * Recipe for Empire Cake on Stove3 at Cooking difficulty 80, tied with Garlic Pepper Steak as the
 * highest of these recipes.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeEmpireCake : Recipe
	{
		public RecipeEmpireCake()
		{
			name = "Empire Cake";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove3;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Needs all three: 20 Foodstuff, 1 Egg and 1 Honey.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 20));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Egg), 1));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Honey), 1));

			skill = Stat.Cooking;
			difficulty = 80;
			rarity = Rarity.Common;
			makes = new FoodEmpireCake();
		}
	}
}
