/*
 * Sets up a StairwayUp room with the same bounds, decorators and torch loot as StairwayDown; only
 * the name and room type differ. During a load it returns right after the base constructor, so
 * none of these values are assigned.
 */
using System;
using Defiance;

namespace Archmage
{
    public class StairwayUp : DungeonRoom
    {
        public StairwayUp(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Stairway Up";
            type = RoomTypeDungeon.StairwayUp;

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

            // Each tier gets one entry whose lambda builds a new Torch every time it is invoked,
            // so separate drops never share an instance.
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new Torch()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new Torch()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new Torch()), 1);
        }
    }
}
