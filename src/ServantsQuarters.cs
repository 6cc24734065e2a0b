/*
 * Configures a shared sleeping room of type MassSleepingArea. Chandeliers are off, and beam counts
 * are set only on some random rolls. Beds, furniture and fillables are registered, and a loot
 * table of torches, bandages, coins and a skill book is filled. All of it is skipped while
 * ApplicationMaster.isLoading is set.
 */
using System;
using Defiance;

namespace Archmage
{
    public class ServantsQuarters : DungeonRoom
    {
        public ServantsQuarters(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "ServantsQuarters";
            type = RoomTypeDungeon.MassSleepingArea;
            xMin = 7;
            xMax = 9;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
            chanceOfChandeliers = 0f;


            // Horizontal beams are set only when d2 returns more than 1. Otherwise the field keeps
            // the value it had after the base constructor.
            if (utility.d2(random) > 1)
                horizontalBeams = utility.RandomRange(random, 3, 5);
            // This check is independent of the one above, so a room can get horizontal beams,
            // vertical beams, both or neither. The second d2 call comes after the first check's
            // RandomRange call when that call runs.
            if (utility.d2(random) > 1)
                verticalBeams = utility.RandomRange(random, 3, 5);

            AddDefaultStainProfile(random, 1f, 1f, 0);
            AddMajor(random, new Decorator("fireplace", "large", 100, 1, 0, 0));
            AddMajor(random, new Decorator("bed-row", 100, 0, 4, 6));
            AddMinor(random, new Decorator("card-table", 100, 1, 0, 0));
            AddMinor(random, new Decorator("wardrobe", 100, 0, 2, 4));
            AddMinor(random, new Decorator("washbasin", 100, 0, 1, 2));
            AddMinor(random, new Decorator("double-bed", 100, 0, 1, 2));

            // The second string on the bed fillable lists tags that also name the bed-row and
            // double-bed decorators registered above.
            AddFillable(random, new Decorator("bed", "ornate,double-bed,bed-row"));
            AddFillable(random, new Decorator("single-bed"));
            AddFillable(random, new Decorator("end-table,wooden", ""));
            AddFillable(random, new Decorator("footlocker,wooden", ""));
            AddFillable(random, new Decorator("jar", ""));
            AddFillable(random, new Decorator("bucket", ""));
            AddFillable(random, new Decorator("candle-holder"));
            AddFillable(random, new Decorator("wooden,chair", ""));
            AddFillable(random, new Decorator("card-game"));
            AddFillable(random, new Decorator("straw rug"));
            AddFillable(random, new Decorator("book,stack", ""));

            AddWallProp(random, new Decorator("wall ornate", 100, 1, 0, 0));

            AddWallProp(random, new Decorator("window"));

            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new Torch()));
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new Bandage()));
            // Coin amounts come from TreasureMaster helpers instead of explicit ranges: Tiny for
            // the Small and Medium tiers, Small for the Large tier.
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new CoinLootFactory(TreasureMaster.QuestRewardTiny()));

            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new ItemPickerLootFactory(() => new Bandage()));
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new CoinLootFactory(TreasureMaster.QuestRewardTiny()));

            lootTable.Add(
                TieredLootTable.Tier.Large,
                new CoinLootFactory(TreasureMaster.QuestRewardSmall()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new BookLootFactory(BookType.Skill));
        }
    }
}
