/*
 * Sets the Teleporter room's name, type and size bounds and adds the default stain profile, all
 * skipped during a load; it registers no decorators or loot entries.
 */
using System;

namespace Archmage
{
    public class Teleporter : DungeonRoom
    {
        public Teleporter(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Teleporter";
            type = RoomTypeDungeon.Teleporter;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;

            AddDefaultStainProfile(random, 1.0f, 1.0f, 0.0f);
        }
    }
}
