/*
 * Loot factory whose every roll returns one new Amulet as a single reward, ignoring the random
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
    public class NecklaceLootFactory : ILootFactory
    {
        public List<Reward> CreateRandomLoot(Random random)
        {
            var amulet = new Amulet();
            return new List<Reward> { new Reward(amulet, 1) };
        }
    }
}
