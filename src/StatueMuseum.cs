/*
 * Gives a StatueMuseum room its name, type and size bounds, skipping them during a load; it adds
 * no stains, decorators or loot entries.
 */
using System;

namespace Archmage
{
    public class StatueMuseum : DungeonRoom
    {
        public StatueMuseum(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "StatueMuseum";
            type = RoomTypeDungeon.StatueMuseum;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
        }
    }
}
