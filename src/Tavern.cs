/*
 * Configures a Tavern, which has the widest x range of these rooms. It uses fine material,
 * randomized ceiling beam counts, chandeliers, bar furniture and a loot table made mostly of
 * drinks. All setup is skipped while loading. The generator passed in is used first for the two
 * beam counts and is then handed to every decorator call. None of the loot lambdas here capture
 * it; each one only builds a fixed item type.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Tavern : DungeonRoom
    {
        public Tavern(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Tavern";
            type = RoomTypeDungeon.Tavern;

            xMin = 11;
            xMax = 17;
            yMin = 5;
            yMax = 6;
            zMin = 9;
            zMax = 12;
            materialType = "fine";
            // Both beam counts are drawn once per room, before any decorator call receives the
            // same generator. Whether each range end is included depends on utility.RandomRange.
            horizontalBeams = utility.RandomRange(random, 2, 5);
            verticalBeams = utility.RandomRange(random, 2, 3);
            chanceOfCeilingBeams = 0.8f;
            chanceOfChandeliers = 0.8f;
            // Arched ceilings get a zero chance, while beams and chandeliers get 0.8. Both values
            // use the same 0 to 1 scale as the other chanceOf fields in these rooms.
            chanceOfArchedCeiling = 0;

            // The first two stain profile values are 2.0, the highest of these rooms; the others
            // use values between 0.7 and 1.5.
            AddDefaultStainProfile(random, 2.0f, 2.0f, 0.0f);

            AddMajor(random, new Decorator("bar", 100, 1, 0, 0));
            AddMajor(random, new Decorator("large,fireplace", "", 100, 1, 0, 0));
            AddMajor(random, new Decorator("wine-rack", 100, 3, 0, 0));
            AddMajor(random, new Decorator("table,tavern", "", 100, 0, 2, 4));
            AddMajor(random, new Decorator("booth", 90, 0, 1, 4));
            AddMajor(random, new Decorator("barrel-stack", 50, 0, 0, 2));

            // Fillables are registered with only a tag, except the upright barrel, which passes
            // the explicit values 100, 0, 0, 0.
            AddFillable(random, new Decorator("table-bench"));
            AddFillable(random, new Decorator("mug"));
            AddFillable(random, new Decorator("lamp"));
            AddFillable(random, new Decorator("lantern"));
            AddFillable(random, new Decorator("barrel,upright", "", 100, 0, 0, 0));
            AddFillable(random, new Decorator("chair"));
            AddFillable(random, new Decorator("stool"));
            AddFillable(random, new Decorator("wine-rack"));
            AddFillable(random, new Decorator("wall-decor"));
            AddFillable(random, new Decorator("painting"));
            AddMinor(random, new Decorator("banner", 25, 0, 4, 8));
            AddWallProp(random, new Decorator("window"));
            AddWallProp(random, new Decorator("wall ornate"));
            AddMinor(random, new Decorator("family-crest", 70, 0, 1, 2));
            AddMinor(random, new Decorator("candlestick", "small", 100, 0, 3, 9));

            // Small draws from seven entries whose last arguments sum to 14. Read as weights,
            // small beer, ale and beer each come up 3 times in 14, and common wine 1 time in 14.
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new DrinkCommonWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new DrinkSmallBeer()), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new DrinkAle()), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new DrinkBeer()), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new TrailRationsLootFactory(10), 2); 
            lootTable.Add(TieredLootTable.Tier.Small, new TrailRationsLootFactory(20), 1);
            // QuestRewardTiny is evaluated once, while this constructor runs, and its result is
            // what the factory receives; it is not recomputed for each drop.
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardTiny()), 1);  

            // Medium has fifteen entries, all with a last argument of 1, so none is favoured over
            // another. DrinkCommonWine also appears under Small, and TrailRationsLootFactory(20)
            // appears under both Small and Medium.
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkCider()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkMead()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkLongbeardLager()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkGoldenAle()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkFeyKiss()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkKassianWhiskey()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkTrollBloodwine()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkJijijack()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkMinotaursMane()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkCommonWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkSpicedWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkFineWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new DrinkSparklingWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new TrailRationsLootFactory(20), 1); 
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new PaintingSmall()), 1);

            // Large keeps twelve of the Medium drinks and leaves out DrinkCommonWine. In its place
            // it adds QuestRewardSmall coins and TrailRationsLootFactory(40), again giving fifteen
            // entries, each with a last argument of 1.
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkCider()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkMead()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkLongbeardLager()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkGoldenAle()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkSpicedWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkFineWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkSparklingWine()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkFeyKiss()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkKassianWhiskey()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkTrollBloodwine()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkJijijack()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new DrinkMinotaursMane()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 1);  
            lootTable.Add(TieredLootTable.Tier.Large, new TrailRationsLootFactory(40), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new PaintingSmall()), 1);
        }
    }
}
