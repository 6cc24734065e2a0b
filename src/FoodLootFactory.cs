/*
 * Picks a random concrete Food subclass as loot, leaving out TrailRations and Fish through the
 * base factory's exclusion list.
 */
using UnityEngine;
using System;
using System.Linq;
using Archmage.ItemSystem;
using Defiance;

namespace Archmage
{
    public class FoodLootFactory : SubclassPickerLootFactory<Food>
    {
        private static Type[] foodExclusions = new Type[] { typeof(TrailRations), typeof(Fish) };

        public FoodLootFactory() : base(foodExclusions.ToList())
        {

        }
    }
}
