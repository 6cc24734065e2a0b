/*
 * Recipe turning one Bacon into FoodCrispyBacon on Stove1 at Cooking difficulty 5; its list has
 * one entry, so no Foodstuff is consumed.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCrispyBacon : Recipe
	{
		public RecipeCrispyBacon()
		{
			name = "Crispy Bacon";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove1;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Bacon), 1));

			skill = Stat.Cooking;
			difficulty = 5;
			rarity = Rarity.Common;
			makes = new FoodCrispyBacon();
		}
	}
}
