/*
 * Configures a worship dungeon room with the same size ranges as the work area, a stain profile,
 * statue, treasure and ornate major decorations, and loot of coins, rings and a necklace. Setup is
 * skipped while the application is loading.
 */
using System;
using Random = System.Random;
using Defiance;

namespace Archmage
{
    public class Worship : DungeonRoom
    {
        public Worship(Random random) : 
            base(random)
        {
            // Returning here leaves only the base DungeonRoom setup, with no name, size,
            // decorations or loot.
            if (ApplicationMaster.isLoading)
            {
                return;
            }
            
            name = "Worship";
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
            AddDefaultStainProfile(random, 1f, 1f);
            AddMajor(random, new Decorator("statue", 100, 1, 0, 0));
            AddMajor(random, new Decorator("treasure", 100, 1, 0, 0));
            AddMajor(random, new Decorator("ornate", 100, 1, 0, 0));
            
            // Three different coin factories share the Small tier, and coins are the only
            // Medium-tier loot.
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(30, 300, 30), 1 );
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(100, 200, 10), 1 );
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(25, 80, 5), 1 );
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(40, 100, 5), 1 );
            
            lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(1, 1), 2);
            lootTable.Add(TieredLootTable.Tier.Large, new NecklaceLootFactory(), 1);
        }
    }
}
