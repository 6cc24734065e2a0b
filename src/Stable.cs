/*
 * Defines the Stable room by setting its name, room type and x/y/z bounds, skipping this while
 * ApplicationMaster.isLoading is set.
 */
namespace Archmage
{
    public class Stable : DungeonRoom
    {
        public Stable(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "Stable";
            type = RoomTypeDungeon.Stable;
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
        }
    }
}
