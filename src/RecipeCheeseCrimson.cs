/*
 * Recipe for Crimson Cheese on Stove2 at Cooking difficulty 40.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCheeseCrimson : Recipe
	{
		public RecipeCheeseCrimson()
		{
			name = "Crimson Cheese";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 20 Foodstuff and 1 Wine, the same amounts as the soft, stone, sharp and smoked
			// cheeses; only facility and difficulty differ.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 20));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Wine), 1));

			skill = Stat.Cooking;
			difficulty = 40;
			rarity = Rarity.Common;
			makes = new FoodCheeseCrimson();
		}
	}
}
