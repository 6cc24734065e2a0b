/*
 * Defines the PlanarGate room by setting its name, room type and x/y/z bounds, skipping this while
 * ApplicationMaster.isLoading is set.
 */
namespace Archmage
{
    public class PlanarGate : DungeonRoom
    {
        public PlanarGate(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "PlanarGate";
            type = RoomTypeDungeon.PlanarGate;
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
        }
    }
}
