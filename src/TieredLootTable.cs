/** Unity Namespaces. */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

using Random = System.Random;
using System;

namespace Archmage
{
    [SaveById]
    public class TieredLootTable
    {
        #region Enums

        public enum Tier
        {
            Small = 1,
            Medium = 2,
            Large = 3,
        }

        #endregion

        #region Fields

        /// <summary>
        /// One LootTable per tier, created only when the first entry for that tier is added.
        /// </summary>
        [DesignUnsupported] Dictionary<Tier, LootTable> lootTables = new Dictionary<Tier, LootTable>();

        #endregion

        #region Public Methods

        public void Add(Tier tier, ILootFactory itemType, int weight = 1)
        {
            // The first Add for a tier creates its table, and later Adds for that tier append to
            // it.
            if (!lootTables.ContainsKey(tier))
            {
                lootTables[tier] = new LootTable();
            }
            lootTables[tier].Add(itemType, weight);
        }
        
        public List<Reward> GiveRandomLoot(Random random, Tier tier)
        {
            // A tier that never received an entry yields an empty list, and random is not used.
            // Otherwise the roll is delegated to that tier's LootTable.
            if (!lootTables.ContainsKey(tier))
            {
                return new List<Reward>();
            }

            return lootTables[tier].GiveRandomLoot(random);
        }

        #endregion
    }
}
