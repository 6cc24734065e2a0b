/*
 * Recipe for Fritta on Stove1 at Cooking difficulty 28.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeFritta : Recipe
	{
		public RecipeFritta()
		{
			name = "Fritta";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 6 Foodstuff and 1 Egg, each required in full from a single inventory.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 6));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Egg), 1));

			skill = Stat.Cooking;
			difficulty = 28;
			rarity = Rarity.Common;
			makes = new FoodFritta();
		}
	}
}
