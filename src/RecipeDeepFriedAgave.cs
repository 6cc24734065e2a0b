/*
 * Recipe for Deep Fried Agave on Stove1 at Cooking difficulty 14.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeDeepFriedAgave : Recipe
	{
		public RecipeDeepFriedAgave()
		{
			name = "Deep Fried Agave";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Both pairs ask for 2; a first PurpleAgave stack holding only 1 fails HasIngredient.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 2));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(PurpleAgave), 2));

			skill = Stat.Cooking;
			difficulty = 14;
			rarity = Rarity.Common;
			makes = new FoodDeepFriedAgave();
		}
	}
}
