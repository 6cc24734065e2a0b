/*
 * Sets the SummoningRoom name, type and size bounds unless a load is in progress. No stains,
 * decorators or loot are added here, so the room has only what the base constructor provides.
 */
using System;

namespace Archmage
{
    public class SummoningRoom : DungeonRoom
    {
        public SummoningRoom(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "SummoningRoom";
            type = RoomTypeDungeon.SummoningRoom;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
        }
    }
}
