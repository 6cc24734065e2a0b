/*
 * Recipe for Bear Stew on Stove1 at Cooking difficulty 22; needs 6 Foodstuff plus 1 MeatBear, each
 * checked against the first stack of its type.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeBearStew : Recipe
	{
		public RecipeBearStew()
		{
			name = "Bear Stew";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 6));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(MeatBear), 1));

			skill = Stat.Cooking;
			difficulty = 22;
			rarity = Rarity.Common;
			makes = new FoodBearStew();
		}
	}
}
