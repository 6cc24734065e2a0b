/*
 * Loot factory that yields a weighted-random number of new rings between a minimum and a maximum,
 * each as its own reward of quantity 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class RingLootFactory : ILootFactory
    {
        private int minimumAmountToGenerate;
        private int maximumAmountToGenerate;

        public RingLootFactory(int min = 1, int max = 1)
        {
            this.minimumAmountToGenerate = min;
            this.maximumAmountToGenerate = max;
        }

        public List<Reward> CreateRandomLoot(Random random)
        {
            var lootList = new List<Reward>();

            // The loop runs once per ring, so a zero or negative amount gives an empty list.
            var amount = utility.RandomRangeWeighted(random, this.minimumAmountToGenerate, this.maximumAmountToGenerate);

            for (int i = 0; i < amount; i++)
            {
                var ring = new Ring();
                lootList.Add(new Reward(ring, 1));
            }

            return lootList;
        }
    }
}
