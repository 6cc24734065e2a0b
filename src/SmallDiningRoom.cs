/*
 * Configures a small dining room by setting its name, type and bounds and registering a table
 * major plus bucket and barrel minors, all skipped while ApplicationMaster.isLoading is set.
 */
using System;
using Defiance;

namespace Archmage
{
    public class SmallDiningRoom : DungeonRoom
    {
        public SmallDiningRoom(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "SmallDiningRoom";
            type = RoomTypeDungeon.DiningRoomSmall;
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;

            AddMajor(random, new Decorator("table", 100, 0, 2, 4));
            AddMinor(random, new Decorator("bucket", 100, 0, 4, 5));
            AddMinor(random, new Decorator("barrel", 100, 0, 2, 3));
        }
    }
}
