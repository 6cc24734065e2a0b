/*
 * Recipe for Sharp Cheese, requiring Stove3 and Cooking at difficulty 60.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCheeseSharp : Recipe
	{
		public RecipeCheeseSharp()
		{
			name = "Sharp Cheese";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove3;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// ConsumeIngredients removes 20 Foodstuff and 1 Wine per use, and Create returns one
			// FoodCheeseSharp.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 20));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Wine), 1));

			skill = Stat.Cooking;
			difficulty = 60;
			rarity = Rarity.Common;
			makes = new FoodCheeseSharp();
		}
	}
}
