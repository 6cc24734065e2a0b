/*
 * Configures a shrine room with the smallest bounds in this group. An altar major, candle and flag
 * fillables, wall props and banners are registered, and the altar is marked as required. Coins, a
 * ring and a necklace go into the loot table, and everything is skipped while
 * ApplicationMaster.isLoading is set.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Shrine : DungeonRoom
    {
        public Shrine(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "Shrine";
            type = RoomTypeDungeon.Shrine;
            // Each axis spans only one step here (8–9, 4–5, 7–8), whereas most rooms here span
            // several.
            xMin = 8;
            xMax = 9;
            yMin = 4;
            yMax = 5;
            zMin = 7;
            zMax = 8;
            chanceOfChandeliers = 0f;

            AddDefaultStainProfile(random, .8f, .8f, 0);
            AddMajor(random, new Decorator("shrine-altar", 100, 1, 0, 0));
            AddFillable(random, new Decorator("candle,cluster", ""));
            AddFillable(random, new Decorator("ulong red rug"));
            AddFillable(random, new Decorator("flag"));
            AddFillable(random, new Decorator("candle"));
            AddFillable(random, new Decorator("incense-jar"));

            AddWallProp(random, new Decorator("wall ornate", 100, 1, 0, 0));
            AddWallProp(random, new Decorator("window", 100, 1, 0, 0));

            AddMinor(random, new Decorator("banner", 50, 0, 1, 4));

            // This names the tag of the altar major registered above.
            Require("shrine-altar");

            lootTable.Add(
                TieredLootTable.Tier.Small,
                new CoinLootFactory(
                    TreasureMaster.QuestRewardTiny()));

            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new CoinLootFactory(
                    TreasureMaster.QuestRewardTiny()));

            lootTable.Add(
                TieredLootTable.Tier.Large,
                new CoinLootFactory(
                    TreasureMaster.QuestRewardSmall()));

            // Both jewelry factories are Large-tier only, and the lower tiers hold nothing but
            // coins.
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new RingLootFactory(1, 1));

            lootTable.Add(
                TieredLootTable.Tier.Large,
                new NecklaceLootFactory());
        }
    }
}
