/*
 * Gives a battle object three blocking flags, evaluated once against a context when Init runs.
 * BattleGrid reads blocksPlayerTargeting when scanning a column for the player's targets, and the
 * static line-of-sight check here reads blocksEnemyAttacks.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat
{
    public class BlockingComponent : BattleObjectComponent
    {
        public BlockingComponentTemplate data;
        public BattleObject battleObject;

        public bool blocksObjects;

        public bool blocksPlayerTargeting;
        public bool blocksEnemyAttacks;
        
        public async Task Init(BattleObject battleObject, Context context)
        {
            this.data = battleObject.template.GetBlockingData();
            this.battleObject = battleObject;

            // Each flag is evaluated against the context only here, so later context changes have
            // no effect until Init runs again.
            blocksObjects = this.data.blocksObjects.Get<bool>(context);
            blocksPlayerTargeting = this.data.blocksPlayerTargeting.Get<bool>(context);
            blocksEnemyAttacks = this.data.blocksEnemyAttacks.Get<bool>(context);
        }

        public static bool HasLineOfSightToPlayer(GridSpot origin)
        {
            // The whole list is rebuilt on every call, and the origin is then tested with
            // List.Contains.
            return DetermineSpotsWithLOSToPlayer(origin.grid).Contains(origin);
        }

        /// <summary>
        /// Visits each column from row 0 upward; the first spot holding an enemy-attack blocker is
        /// still included, and every later spot in that column is skipped. For example, with a
        /// blocker at (1,1), column 1 contributes (1,0) and (1,1) but not (1,2).
        /// </summary>
        private static List<GridSpot> DetermineSpotsWithLOSToPlayer(BattleGrid grid)
        {
            var ret = new List<GridSpot>();
            for (int i = 0; i < grid.gridDimensions.x; i++)
            {
                bool wall = false;
                for (int j = 0; j < grid.gridDimensions.y; j++)
                {
                    if (wall)
                    {
                        continue;
                    }
                    var spot = grid.GetSpotAtPosition(new Vector3Int(i, j, 0));

                    if (spot.battleObjectsHere.Select(obj => obj.Get<BlockingComponent>()).Where(obj => obj != null).Any(c => c.blocksEnemyAttacks))
                    {
                        wall = true;
                    }
                    ret.Add(spot);
                }
            }

            return ret;
        }

        public override void Dispose()
        {
            this.data = null;
            battleObject = null;
        }
    }

    [System.Serializable]
    public class BlockingComponentTemplate
    {
        public EvaluateValue blocksObjects;
        public EvaluateValue blocksPlayerTargeting;

        public EvaluateValue blocksEnemyAttacks;
        /// <summary>
        /// True when at least one of the three values is set.
        /// </summary>
        public bool IsNotNull()
        {
            return blocksObjects != null || blocksPlayerTargeting != null || blocksEnemyAttacks != null;
        }
    }
}
