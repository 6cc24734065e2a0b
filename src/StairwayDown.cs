/*
 * Configures a StairwayDown dungeon room. When no load is in progress, it sets the name, type,
 * size bounds and decoration chances, queues wall stains and major and minor decorators, and gives
 * each loot tier a single torch entry. Every setting matches StairwayUp value for value, so an
 * edit to one room is not carried over to the other.
 */
using System;
using Defiance;

namespace Archmage
{
    public class StairwayDown : DungeonRoom
    {
        public StairwayDown(System.Random random)
            : base(random)
        {
            // While loading, everything below is skipped, and all fields keep whatever the base
            // constructor left in them.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Stairway Down";
            type = RoomTypeDungeon.StairwayDown;

            xMin = 6;
            xMax = 8;
            yMin = 4;
            yMax = 6;
            zMin = 7;
            zMax = 9;
            chanceOfChandeliers = 0;
            chanceOfColumns = 0.9f;

            AddDefaultStainProfile(random, 0.8f, 1.0f, 0.0f);

            AddWallStain(random, new Decorator("wall,dirt", "", 100, 0, 6, 10), WallFacing.North);
            AddWallStain(random, new Decorator("wall,charcoal", "", 100, 0, 6, 10), WallFacing.North);
            AddMajor(random, new Decorator("stone rug", 100, 1, 0, 0));
            AddMajor(random, new Decorator("banner", 75, 0, 4, 8));
            AddMinor(random, new Decorator("armor-display", 100, 0, 1, 4));
            AddMinor(random, new Decorator("torch", 100, 0, 1, 4));

            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new Torch()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new Torch()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new Torch()), 1);
        }
    }
}
