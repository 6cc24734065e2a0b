/*
 * Configures a laboratory room with bounds, two major decorators and four entries added straight
 * to the library collection, and does nothing while ApplicationMaster.isLoading is set.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Laboratory : DungeonRoom
    {
        public Laboratory(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;
            name = "Laboratory";
            type = RoomTypeDungeon.Laboratory;
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;

            AddMajor(random, new Decorator("table", 100, 0, 1, 1));
            AddMajor(random, new Decorator("pile", 100, 0, 4, 5));

            // These entries go straight into library without receiving the generator, unlike the
            // Add calls above.
            library.Add(new Decorator("book", 100, 0, 0, 0));
            library.Add(new Decorator("paper", 50, 0, 0, 0));
            library.Add(new Decorator("study", 50, 0, 0, 0));
            library.Add(new Decorator("alchemy", 75, 0, 0, 0));
        }
    }
}
