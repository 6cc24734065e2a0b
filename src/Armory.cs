/** Unity Namespaces. */
using UnityEngine;
using DarkTonic.MasterAudio;

/** System Namespaces. */

using Random = System.Random;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Armory : DungeonRoom
    {
        #region Contructors

        public Armory(Random random)
            : base(random)
        {
            // During loading the constructor stops after the base constructor and assigns none of
            // the fields below, so name, type and sizes keep their base values.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Basic room data.
            this.name = "Armory";
            this.type = RoomTypeDungeon.Armory;

            // Size range.
            this.xMin = 6;
            this.xMax = 10;
            this.yMin = 4;
            this.yMax = 6;
            this.zMin = 10;
            this.zMax = 14;
        }

        #endregion
    }
}
