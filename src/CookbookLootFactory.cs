/*
 * Loot factory whose every roll returns one new BookRecipe as a single reward, ignoring the random
 * source.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class CookbookLootFactory : ILootFactory
    {
        public List<Reward> CreateRandomLoot(Random random)
        {
            return new List<Reward> { new Reward(new BookRecipe(), 1) };
        }
    }
}
