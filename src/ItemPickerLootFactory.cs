/*
 * Loot factory that holds item-producing functions and, on each roll, calls one chosen by
 * utility.ChooseOne. It returns that item as a single reward, or an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class ItemPickerLootFactory : ILootFactory
    {
        private List<Func<Item>> generators = new List<Func<Item>>();

        public ItemPickerLootFactory(Func<Item> generator)
        {
            this.generators.Add(generator);
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list change what this factory
        /// picks from.
        /// </summary>
        public ItemPickerLootFactory(List<Func<Item>> generators)
        {
            this.generators = generators;
        }

        public List<Reward> CreateRandomLoot(Random random)
        {
            var rewards = new List<Reward>();

            // A null generator and a generator that returns null both log an error and yield an
            // empty list instead of a reward.
            var itemGenerator = utility.ChooseOne(generators);
            if(itemGenerator == null)
            {
                DLogger.Error(563, "itemGenerator was null from the list of generators. Need to make sure we do not include null generators for ItemPickerLootFactory. Returning an empty list of rewards.", ProcessTag.Map);
                return new List<Reward>();
            }

            var item = itemGenerator();
            if(item == null)
            {
                DLogger.Error(564, "item from generator was null.", ProcessTag.Map);
                return new List<Reward>();
            }

            rewards.Add(new Reward(item, 1));

            return rewards;
        }
    }
}
