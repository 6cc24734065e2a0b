/*
 * Recipe drying one Fish into FoodDriedFish on Stove1 at Cooking difficulty 16; Fried Fish takes
 * the same Fish but needs only Fire.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeDriedFish : Recipe
	{
		public RecipeDriedFish()
		{
			name = "Dried Fish";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Fish), 1));

			skill = Stat.Cooking;
			difficulty = 16;
			rarity = Rarity.Common;
			makes = new FoodDriedFish();
		}
	}
}
