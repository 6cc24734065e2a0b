/*
 * Recipe for Soft Cheese on Stove2 at Cooking difficulty 30.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCheeseSoft : Recipe
	{
		public RecipeCheeseSoft()
		{
			name = "Soft Cheese";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Both pairs must be met in full: 19 Foodstuff fails HasIngredients even with spare
			// Wine.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 20));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Wine), 1));

			skill = Stat.Cooking;
			difficulty = 30;
			rarity = Rarity.Common;
			makes = new FoodCheeseSoft();
		}
	}
}
