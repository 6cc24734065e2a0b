/*
 * Recipe for Garlic Pepper Steak on Stove3 at Cooking difficulty 80.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeGarlicPepperSteak : Recipe
	{
		public RecipeGarlicPepperSteak()
		{
			name = "Garlic Pepper Steak";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove3;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Three required pairs: 6 Foodstuff, 1 Garlic and 1 Livestock, the same Livestock type
			// that Beef Jerky takes on its own.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 6));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Garlic), 1));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Livestock), 1));

			skill = Stat.Cooking;
			difficulty = 80;
			rarity = Rarity.Common;
			makes = new FoodGarlicPepperSteak();
		}
	}
}
