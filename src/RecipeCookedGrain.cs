/*
 * Recipe for Cooked Grain over Fire at Cooking difficulty 7.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCookedGrain : Recipe
	{
		public RecipeCookedGrain()
		{
			name = "Cooked Grain";
			type = typeof(Food);
			requiredFacilities = Facilities.Fire;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 2 Foodstuff and 1 Grains; Create builds a new FoodCookedGrains from the template's
			// type.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 2));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Grains), 1));

			skill = Stat.Cooking;
			difficulty = 7;
			rarity = Rarity.Common;
			makes = new FoodCookedGrains();
		}
	}
}
