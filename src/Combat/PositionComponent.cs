/*
 * Tracks the grid spot a battle object occupies and keeps the spot's own list in step when the
 * object is added or removed.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class PositionComponent : BattleObjectComponent
    {
        public BattleObject battleObject;
        public GridSpot currentSpot;

        public void Init(BattleObject battleObject, GridSpot spot)
        {
            this.battleObject = battleObject;
            currentSpot = spot;
        }

        public async System.Threading.Tasks.Task AddToSpot(GridSpot spot)
        {
            currentSpot = spot;
            await currentSpot.Add(battleObject);
        }

        public void RemoveFromCurrentSpot()
        {
            currentSpot.Remove(battleObject);
            currentSpot = null;
        }

        public Vector3Int GetPosition()
        {
            return currentSpot.position;
        }

        /// <summary>
        /// Objects with no spot sort at 0. Otherwise the order is 15 - 3x - (2 - y): position (1,
        /// 0) gives 15 - 3 - 2 = 10, and position (0, 2) gives 15.
        /// </summary>
        public int GetSortOrder()
        {
            if (currentSpot == null)
            {
                return 0;
            }

            var x = currentSpot.position.x;
            var y = 2 - currentSpot.position.y;

            return 15 - 3 * x - y;
        }

        public override void Dispose()
        {
            battleObject = null;
            currentSpot = null;
        }
    }
}
