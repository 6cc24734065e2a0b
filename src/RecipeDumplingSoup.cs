/*
 * Recipe for Dumpling Soup on Stove2 at Cooking difficulty 48.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeDumplingSoup : Recipe
	{
		public RecipeDumplingSoup()
		{
			name = "Dumpling Soup";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 10 Foodstuff and 1 PurpleAgave; Deep Fried Agave uses the same agave type but needs
			// 2 of it.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 10));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(PurpleAgave), 1));

			skill = Stat.Cooking;
			difficulty = 48;
			rarity = Rarity.Common;
			makes = new FoodDumplingSoup();
		}
	}
}
