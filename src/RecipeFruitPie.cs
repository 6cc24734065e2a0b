/*
 * Recipe named Jiji Fruit Pie, making FoodJijiFruitPie from 10 Foodstuff alone on Stove3 at
 * Cooking difficulty 60; no fruit type is required.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeFruitPie : Recipe
	{
		public RecipeFruitPie()
		{
			name = "Jiji Fruit Pie";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove3;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 10));

			skill = Stat.Cooking;
			difficulty = 60;
			rarity = Rarity.Common;
			makes = new FoodJijiFruitPie();
		}
	}
}
