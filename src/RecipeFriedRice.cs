/*
 * Recipe for Fried Rice on Stove1 at Cooking difficulty 12.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeFriedRice : Recipe
	{
		public RecipeFriedRice()
		{
			name = "Fried Rice";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 3 Foodstuff and 1 LemonGrass; no Grains entry is listed, so none is checked or
			// consumed.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 3));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(LemonGrass), 1));

			skill = Stat.Cooking;
			difficulty = 12;
			rarity = Rarity.Common;
			makes = new FoodFriedRice();
		}
	}
}
