/*
 * Configures a Temple room with ornate material, columns and arched ceilings, a
 * statue-and-fountain decorator, hooded statues, candles and wall props, plus coin, ring and
 * necklace loot. All setup is skipped while loading.
 */
using System;
using Defiance;

namespace Archmage
{
    public class TempleRoom : DungeonRoom
    {
        public TempleRoom(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Temple";
            type = RoomTypeDungeon.Temple;

            // These bounds give the highest y range of these rooms, 7 to 8, where most rooms use 4
            // to 6.
            xMin = 13;
            xMax = 15;
            yMin = 7;
            yMax = 8;
            zMin = 13;
            zMax = 15;
            materialType = "ornate";
            chanceOfChandeliers = 0;
            chanceOfColumns = 0.8f;
            chanceOfArchedCeiling = 0.7f;

            AddDefaultStainProfile(random, 1.5f, 1.5f, 0.0f);

            AddMajor(random, new Decorator("statue,fountain", "", 100, 1, 0, 0) );
            // The hooded-statue tag is registered twice: as a major decorator with 100, 0, 6, 8
            // and as a minor one with 95, 0, 4, 8. Editing one call leaves the other in place.
            AddMajor(random, new Decorator("hooded-statue", 100, 0, 6, 8));
            AddMinor(random, new Decorator("washbasin", 75, 0, 1, 4));
            AddMinor(random, new Decorator("chest", 50, 0, 1, 2));
            AddMinor(random, new Decorator("hooded-statue", 95, 0, 4, 8));

            AddFillable(random, new Decorator("shrine-bowl"));
            AddFillable(random, new Decorator("angel-statue"));
            AddFillable(random, new Decorator("bench"));
            AddFillable(random, new Decorator("book,stack", ""));
            AddFillable(random, new Decorator("candle"));
            AddWallProp(random, new Decorator("tall,window", ""));
            AddWallProp(random, new Decorator("wall ornate", 100, 0, 2, 8));
            AddMinor(random, new Decorator("banner", 100, 0, 2, 8));

            // Require names "fountain", which occurs here only inside the "statue,fountain" tag
            // registered first. If the two are matched by tag, renaming that decorator would break
            // the requirement.
            Require("fountain", 1);

            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardMedium()), 1);

            lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(1, 1), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new NecklaceLootFactory(), 1);
        }
    }
}
