/*
 * Recipe for Deep Fried Elk Balls on Stove1 at Cooking difficulty 32.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeDeepFriedElkBalls : Recipe
	{
		public RecipeDeepFriedElkBalls()
		{
			name = "Deep Fried Elk Balls";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 2 Foodstuff plus 1 MeatElk, both removed by ConsumeIngredients once HasIngredients
			// passes.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 2));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(MeatElk), 1));

			skill = Stat.Cooking;
			difficulty = 32;
			rarity = Rarity.Common;
			makes = new FoodDeepFriedElkBalls();
		}
	}
}
