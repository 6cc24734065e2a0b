/** Unity Namespaces. */
using UnityEngine;

/** System Namespaces. */

using Random = System.Random;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Chapel : DungeonRoom
    {
        #region Contructors

        public Chapel(Random random)
            : base(random)
        {
            // While loading, the constructor returns before name, type, sizes, stain profile or
            // decorator are set.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Basic room data.
            this.name = "Chapel";
            this.type = RoomTypeDungeon.Chapel;

            // Size range.
            this.xMin = 6;
            this.xMax = 10;
            this.yMin = 4;
            this.yMax = 6;
            this.zMin = 10;
            this.zMax = 14;

            // This is the only decorator entry, and no requirements or loot entries are added to
            // this room.
            AddDefaultStainProfile(random, 1.0f, 1.0f, 0);
                        
            AddMajor(random, new Decorator("any", 100, 100, 0, 0));
        }

        #endregion
    }
}
