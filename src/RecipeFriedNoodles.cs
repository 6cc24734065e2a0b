/*
 * Recipe for Fried Noodles on Stove1 at Cooking difficulty 24.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeFriedNoodles : Recipe
	{
		public RecipeFriedNoodles()
		{
			name = "Fried Noodles";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 8 Foodstuff and 1 LemonGrass; Fried Rice uses the same pair with only 3 Foodstuff.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 8));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(LemonGrass), 1));

			skill = Stat.Cooking;
			difficulty = 24;
			rarity = Rarity.Common;
			makes = new FoodFriedNoodles();
		}
	}
}
