/*
 * Recipe for Game Stew over Fire at Cooking difficulty 20.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeGameStew : Recipe
	{
		public RecipeGameStew()
		{
			name = "Game Stew";
			type = typeof(Food);
			requiredFacilities = Facilities.Fire;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 5));

			// Either meat will do: with both present, ConsumeIngredients takes the MeatBear
			// because it is listed first; with neither, HasIngredients returns false.
			oneOfTheseIngredients = new List<KeyValuePair<Type, int>>();
			oneOfTheseIngredients.Add(new KeyValuePair<Type, int>(typeof(MeatBear), 1));
			oneOfTheseIngredients.Add(new KeyValuePair<Type, int>(typeof(MeatVenison), 1));

			skill = Stat.Cooking;
			difficulty = 20;
			rarity = Rarity.Common;
			makes = new FoodGameStew();
		}
	}
}
