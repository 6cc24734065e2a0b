/*
 * Recipe for Chocolate on Stove2 at Cooking difficulty 25.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeChocolate : Recipe
	{
		public RecipeChocolate()
		{
			name = "Chocolate";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Needs 5 Foodstuff and 1 CocoaBean, which requiresFormatted shows as "5 Foodstuff, 1
			// CocoaBean".
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 5));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(CocoaBean), 1));

			skill = Stat.Cooking;
			difficulty = 25;
			rarity = Rarity.Common;
			makes = new FoodChocolate();
		}
	}
}
