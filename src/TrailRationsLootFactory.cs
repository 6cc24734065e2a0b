/*
 * Loot factory whose every roll returns one new CommonRations as a single reward, whatever the
 * random source.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class TrailRationsLootFactory : ILootFactory
    {
        private int quality;
        public TrailRationsLootFactory(int q) { this.quality = q; }

        public List<Reward> CreateRandomLoot(Random random)
        {
            return new List<Reward> { new Reward(new CommonRations(), 1) };
        }
    }
}
