/*
 * Gold loot: each roll draws one amount from a stored minimum, maximum and increment and returns
 * it as a single reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class CoinLootFactory : ILootFactory
    {
        private int goldMin = 10;
        private int goldMax = 100;
        private int goldIncrement = 5;

        /// <summary>
        /// Minimum and maximum both equal _amount, so every roll gives exactly that much gold.
        /// </summary>
        public CoinLootFactory(int _amount)
        {
            this.goldIncrement = 5;
            this.goldMin = _amount;
            this.goldMax = _amount;
        }

        public CoinLootFactory(int min = 1, int max = 25, int increment = 1)
        {
            this.goldMin = min;
            this.goldMax = max;
            this.goldIncrement = increment;
        }

        /// <summary>
        /// The amount comes from utility.RandomRange with the stored bounds and increment and is
        /// wrapped as one reward of quantity 1.
        /// </summary>
        public List<Reward> CreateRandomLoot(Random random)
        {
            var amount = utility.RandomRange(random, this.goldMin, this.goldMax, this.goldIncrement);
            return new List<Reward> { new Reward(amount, 1) };
        }
    }
}
