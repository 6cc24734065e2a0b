/*
 * Recipe making FoodDriedFruit from 2 Foodstuff alone on Stove1 at Cooking difficulty 20; no fruit
 * type is listed as an ingredient.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeDriedFruit : Recipe
	{
		public RecipeDriedFruit()
		{
			name = "Dried Fruit";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 2));

			skill = Stat.Cooking;
			difficulty = 20;
			rarity = Rarity.Common;
			makes = new FoodDriedFruit();
		}
	}
}
