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
    public class AnimalPen : DungeonRoom
    {
        #region Contructors

        public AnimalPen(Random random)
            : base(random)
        {
            // While ApplicationMaster.isLoading is set, the constructor returns right after the
            // base constructor, so name, type and the size range below stay as the base class left
            // them.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Basic room data.
            this.name = "AnimalPen";
            this.type = RoomTypeDungeon.AnimalPen;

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
