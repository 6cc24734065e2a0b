/*
 * Recipe for Bear Sausage: on Stove2 with Cooking at difficulty 44, it takes 2 Foodstuff and 1
 * MeatBear.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
	public class RecipeBearSausage : Recipe
	{
		public RecipeBearSausage()
		{
			name = "Bear Sausage";
			type = typeof(Food);
			requiredFacilities = Facilities.Stove2;

			requiredIngredients = new List<KeyValuePair<Type, int>>();
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(Foodstuff), 2));
			requiredIngredients.Add(new KeyValuePair<Type, int>(typeof(MeatBear), 1));

			skill = Stat.Cooking;
			difficulty = 44;
			rarity = Rarity.Common;
			// Create instantiates this template's type.
			makes = new FoodBearSausage();
		}
	}
}
