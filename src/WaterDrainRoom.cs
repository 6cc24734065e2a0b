/*
 * Sets the Water Drain Room's name, its Drain room type and size bounds, then adds one drain major
 * decorator; during a load it returns before any of that.
 */
using System;
using Defiance;

namespace Archmage
{
    public class WaterDrainRoom : DungeonRoom
    {
        public WaterDrainRoom(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Water Drain Room";
            type = RoomTypeDungeon.Drain;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;

            AddMajor(random, new Decorator("drain", 100, 1, 0, 0));
        }
    }
}
