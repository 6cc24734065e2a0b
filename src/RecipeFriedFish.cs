/*
 * Recipe making FoodFriedFish from one Fish over Fire at Cooking difficulty 9; Dried Fish takes
 * the same Fish but needs Stove1.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeFriedFish : Recipe
	{
		public RecipeFriedFish()
		{
			name = "Fried Fish";
			type = typeof(Food);
			requiredFacilities = Facilities.Fire;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Fish), 1));

			skill = Stat.Cooking;
			difficulty = 9;
			rarity = Rarity.Common;
			makes = new FoodFriedFish();
		}
	}
}
