/*
 * Configures a Study room. Outside a load it sets the name, type and bounds and disables
 * chandeliers. It then registers major, minor, fillable and wall-prop decorators and a loot table
 * that mixes coins, a bandage and books. The stain and decorator calls all receive the one
 * generator passed in, so if they draw from it, their order affects what a given seed produces.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Study : DungeonRoom
    {
        public Study(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Study";
            type = RoomTypeDungeon.Study;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
            chanceOfChandeliers = 0;

            AddDefaultStainProfile(random, 1.0f, 1.0f, 0.0f);

            AddMajor(random, new Decorator("study,desk", "", 100, 1, 0, 0));
            AddMajor(random, new Decorator("fireplace", "large", 100, 1, 0, 0));
            AddMajor(random, new Decorator("bookcase", 100, 0, 1, 4));
            AddMajor(random, new Decorator("rug", 80, 0, 1, 1));
            AddMinor(random, new Decorator("chest", 70, 0, 1, 1));
            AddMinor(random, new Decorator("candlestick", "small", 80, 0, 1, 1));

            AddFillable(random, new Decorator("couch"));
            AddFillable(random, new Decorator("book"));
            AddFillable(random, new Decorator("chair"));
            AddFillable(random, new Decorator("candlestick,small", "wall"));
            AddFillable(random, new Decorator("bookshelf"));
            AddWallProp(random, new Decorator("window"));
            AddWallProp(random, new Decorator("wall ornate"));
            AddMinor(random, new Decorator("banner", 90, 0, 2, 4));

            // Small has three entries. If the last argument is a relative weight, the 10-25 coin
            // range is chosen 5 times in 9, the 25-75 range 3 in 9, and the bandage 1 in 9.
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(10, 25, 5), 5);
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(25, 75, 5), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new Bandage()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(50, 100, 5), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new BookLootFactory(BookType.Biography), 3);
            lootTable.Add(TieredLootTable.Tier.Large, new BookLootFactory(BookType.Monster), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new BookLootFactory(BookType.Skill), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new TreasureMapLootFactory(), 1);
        }
    }
}
