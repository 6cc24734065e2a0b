/*
 * Recipe frying one Egg into FoodFriedEggs over Fire at Cooking difficulty 5, the same as Crispy
 * Bacon; no Foodstuff is required.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeFriedEggs : Recipe
	{
		public RecipeFriedEggs()
		{
			name = "Fried Eggs";
			type = typeof(Food);
			requiredFacilities = Facilities.Fire;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Egg), 1));

			skill = Stat.Cooking;
			difficulty = 5;
			rarity = Rarity.Common;
			makes = new FoodFriedEggs();
		}
	}
}
