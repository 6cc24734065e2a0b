/*
 * Loot factory that creates a new TreasureMap, calls Generate on it with a null argument before
 * handing it out, and returns it as one reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class TreasureMapLootFactory : ILootFactory
    {
        public List<Reward> CreateRandomLoot(Random random)
        {
            var treasureMap = new TreasureMap();
            treasureMap.Generate(null);
            return new List<Reward> { new Reward(treasureMap, 1) };
        }
    }
}
