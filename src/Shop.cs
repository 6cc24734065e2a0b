/*
 * Configures a shop room by setting its name, type and bounds, a default stain profile and one
 * preset-shelf minor decorator, skipping this while ApplicationMaster.isLoading is set.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Shop : DungeonRoom
    {
        public Shop(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "Shop";
            type = RoomTypeDungeon.Shop;
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;

            AddDefaultStainProfile(random, 1f, 1f, 0);
            AddMinor(random, new Decorator("preset-shelf", 100, 1, 0, 0));
        }
    }
}
