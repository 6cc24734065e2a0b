/*
 * Defines the Jail room by setting its name, room type and x/y/z bounds, and skips all of that
 * while ApplicationMaster.isLoading is set.
 */
namespace Archmage
{
    public class Jail : DungeonRoom
    {
        public Jail(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "Jail";
            type = RoomTypeDungeon.Jail;
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
        }
    }
}
