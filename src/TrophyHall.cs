/*
 * Sets the TrophyHall name, type and size bounds unless a load is under way; like TrainingArea, it
 * registers no stains, decorators or loot.
 */
using System;

namespace Archmage
{
    public class TrophyHall : DungeonRoom
    {
        public TrophyHall(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "TrophyHall";
            type = RoomTypeDungeon.TrophyHall;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
        }
    }
}
