/*
 * Configures a Well room with small bounds and 0.7 chances for moulding, baseboards, arched
 * ceiling and columns. It adds a well decorator with benches, barrels and plants, plus small coin
 * loot. All of it is skipped while loading.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Well : DungeonRoom
    {
        public Well(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Well";
            type = RoomTypeDungeon.Well;

            // The x and z ranges each span only 7 to 8, the narrowest of these rooms.
            xMin = 7;
            xMax = 8;
            yMin = 5;
            yMax = 6;
            zMin = 7;
            zMax = 8;
            chanceOfChandeliers = 0;
            chanceOfMoulding = 0.7f;
            chanceOfBaseboards = 0.7f;
            chanceOfArchedCeiling = 0.7f;
            chanceOfColumns = 0.7f;

            AddDefaultStainProfile(random, 0.7f, 1.0f, 0.0f);

            AddMajor(random, new Decorator("well", 100, 1, 0, 0) );
            AddMajor(random, new Decorator("bench,well", "", 70, 0, 1, 2));
            AddMinor(random, new Decorator("chest", 60, 0, 1, 2));
            AddMinor(random, new Decorator("barrel", 100, 0, 5, 8));
            AddMinor(random, new Decorator("large,plant", "", 75, 0, 1, 4));
            AddMinor(random, new Decorator("banner", 50, 0, 1, 4));

            AddFillable(random, new Decorator("well-object"));
            AddFillable(random, new Decorator("bucket"));
            AddFillable(random, new Decorator("cube"));
            AddWallProp(random, new Decorator("large window"));
            AddWallProp(random, new Decorator("ornate wall"));

            // Require names "well", the same tag as the first major decorator. If the two are
            // matched by tag, removing or renaming that decorator breaks the requirement.
            Require("well", 1);

            // Each tier holds a single coin entry, so every draw uses that factory. Medium and
            // Large both use QuestRewardSmall, evaluated by separate calls.
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardTiny()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 1);
        }
    }
}
