/*
 * Recipe for Crispy Chicken over Fire at Cooking difficulty 40.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCrispyChicken : Recipe
	{
		public RecipeCrispyChicken()
		{
			name = "Crispy Chicken";
			type = typeof(Food);
			requiredFacilities = Facilities.Fire;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			// Takes 7 Foodstuff and 1 SnowMoss; no meat type is listed, so only these two are
			// checked.
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 7));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(SnowMoss), 1));

			skill = Stat.Cooking;
			difficulty = 40;
			rarity = Rarity.Common;
			makes = new FoodCrispyChicken();
		}
	}
}
