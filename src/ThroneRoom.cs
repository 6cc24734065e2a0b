/*
 * Gives a ThroneRoom its name, type and bounds, the default stain profile, four single major
 * decorators and a loot table of fixed coin ranges, rings and necklaces. All of it is skipped
 * during a load.
 */
using System;
using Defiance;

namespace Archmage
{
    public class ThroneRoom : DungeonRoom
    {
        public ThroneRoom(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "ThroneRoom";
            type = RoomTypeDungeon.ThroneRoom;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;

            AddDefaultStainProfile(random, 1.0f, 1.0f, 0.0f);
            AddMajor(random, new Decorator("statue", 100, 1, 0, 0));
            AddMajor(random, new Decorator("throne", 100, 1, 0, 0));
            AddMajor(random, new Decorator("treasure", 100, 1, 0, 0));
            AddMajor(random, new Decorator("ornate", 100, 1, 0, 0));

            // These coin ranges are literal values, 150-300 and 200-350 with 25 as the third
            // argument, rather than values obtained from TreasureMaster.
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(150, 300, 25), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(200, 350, 25), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(1, 1), 2);
            lootTable.Add(TieredLootTable.Tier.Large, new NecklaceLootFactory(), 1);
        }
    }
}
