/*
 * Result of one ruins search: gold, items, critical-fail flag and searches left.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class RuinsLootData
    {
        public int gold;
        public bool criticalFail;
        public int lootChancesLeft;
        public List<Item> items = new List<Item>();
    }
}
