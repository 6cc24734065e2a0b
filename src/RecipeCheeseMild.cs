/*
 * Recipe for Mild Cheese on Stove2 at Cooking difficulty 20.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCheeseMild : Recipe
	{
		public RecipeCheeseMild()
		{
			name = "Mild Cheese";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Needs 10 Foodstuff where the other wine cheeses need 20; both entries must be met
			// before ConsumeIngredients removes them.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 10));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Wine), 1));

			skill = Stat.Cooking;
			difficulty = 20;
			rarity = Rarity.Common;
			makes = new FoodCheeseMild();
		}
	}
}
