/*
 * Recipe for Flat Bread over Fire at Cooking difficulty 17.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeFlatBread : Recipe
	{
		public RecipeFlatBread()
		{
			name = "Flat Bread";
			type = typeof(Food);
			requiredFacilities = Facilities.Fire;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// 3 Foodstuff and 1 Grains, one more Foodstuff than Cooked Grain asks for.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 3));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Grains), 1));

			skill = Stat.Cooking;
			difficulty = 17;
			rarity = Rarity.Common;
			makes = new FoodFlatbread();
		}
	}
}
