/** Unity Namespaces. */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using Defiance;
using System.Linq;
using Defiance.SaveSystem;

using Random = System.Random;
using System;

namespace Archmage
{
    [SaveById]
    public class LootTable
    {
        #region Fields

        /// <summary>
        /// Each entry is a loot factory and its weight.
        /// </summary>
        [DesignUnsupported] List<Tuple<ILootFactory, int>> itemEntries = new List<Tuple<ILootFactory, int>>();

        #endregion

        #region Public Methods
        
        public void Add(ILootFactory itemType, int weight = 1)
        {
            itemEntries.Add(new Tuple<ILootFactory, int>(itemType, weight));
        }

        /// <summary>
        /// With no entries, the method returns an empty list without touching random. Otherwise it
        /// splits the entries into a factory array and a matching weight array, lets
        /// utility.ChooseWeightedCustom pick one factory, and returns that factory's
        /// CreateRandomLoot result.
        /// </summary>
        public List<Reward> GiveRandomLoot(Random random)
        {
            List<Reward> rewards = new List<Reward>();

            if (this.itemEntries.Count == 0)
            {
                return rewards;
            }

            rewards = utility.ChooseWeightedCustom(random, this.itemEntries.Select(x => x.Item1).ToArray(), this.itemEntries.Select(x => x.Item2).ToArray()).CreateRandomLoot(random);
            
            // A null result from the factory is replaced with an empty list and logged, so callers
            // always get a list back.
            if (rewards == null)
            {
                rewards = new List<Reward>();
                DLogger.Error(346, "reward was null.", ProcessTag.AImain);
            }

            return rewards;
        }

        #endregion
    }
}
