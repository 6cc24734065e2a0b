/** Unity Namespaces. */
using UnityEngine;
using DarkTonic.MasterAudio;

/** System Namespaces. */

using Random = System.Random;
using Defiance;
using Defiance.SaveSystem;
using DG.Tweening;

namespace Archmage
{
    public class Brewery : DungeonRoom
    {
        #region Contructors

        public Brewery(Random random)
            : base(random)
        {
            // During loading the constructor returns at once, leaving name, type and the size
            // range unassigned here.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Basic room data.
            this.name = "Brewery";
            this.type = RoomTypeDungeon.Brewery;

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
