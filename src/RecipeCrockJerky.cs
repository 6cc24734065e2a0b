/*
 * Recipe making FoodCrockJerky from a single MeatCrock on Stove2 at Cooking difficulty 70; no
 * Foodstuff is required or consumed.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeCrockJerky : Recipe
	{
		public RecipeCrockJerky()
		{
			name = "Crock Jerky";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(MeatCrock), 1));

			skill = Stat.Cooking;
			difficulty = 70;
			rarity = Rarity.Common;
			makes = new FoodCrockJerky();
		}
	}
}
