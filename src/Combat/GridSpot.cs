/*
 * Models one cell of the battle grid. It keeps the battle objects standing there, its own child
 * context that resolves MyBattleSpot to this spot, and links to its four neighbors looked up when
 * it is built. Objects arrive through Add, which clears older ground effects and dispatches an
 * enter-spot record, or through AddBattleObject, which also raises the added event and records a
 * spawn. Remove takes them off again. The remaining methods answer damage-map lookups, row and
 * distance comparisons, passability, and which occupant the UI treats as primary.
 */
using Archmage.Combat.UI;
using Archmage.DataStructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat
{
    public class GridSpot
    {
        public event Action<BattleObject, GridSpot> OnBattleObjectAdded;
        public List<BattleObject> battleObjectsHere;
        public Vector3Int position;
        public BattleGrid grid;
        public Context ownerContext;
        /// <summary>
        /// Neighbors are looked up from the grid once, in the constructor: in front is one step
        /// down in y and behind is one step up.
        /// </summary>
        public GridSpot spotInFront, spotBehind, spotLeft, spotRight;

        public GridSpot(Vector3Int position, Context parentContext, BattleGrid grid)
        {
            this.ownerContext = new Context(parentContext, "GridSpot");
            // Wait blocks until the set finishes, because a constructor cannot await.
            this.ownerContext.Set<ValueFunctionMyBattleSpot>(this).Wait();
            this.battleObjectsHere = new List<BattleObject>();
            this.position = position;
            this.grid = grid;
            // Front is y minus one, which matches IsInFrontRow treating y == 0 as the front row.
            this.spotInFront = grid.GetSpotAtPosition(position - Vector3Int.up);
            this.spotBehind = grid.GetSpotAtPosition(position + Vector3Int.up);
            this.spotLeft = grid.GetSpotAtPosition(position + Vector3Int.left);
            this.spotRight = grid.GetSpotAtPosition(position + Vector3Int.right);
        }

        public async Task Add(BattleObject battleObject)
        {
            // A spot holds at most one ground effect through this path, so any ground effects
            // already here are removed before the new one is added.
            if (battleObject.template.IsGroundEffect())
            {
                RemoveAnyExistingGroundEffect();
            }

            // The object is in the list and told of its spot before the enter-spot record is
            // dispatched, so handlers already see it here.
            battleObjectsHere.Add(battleObject);
            battleObject.OnAddToSpot(this);

            await DispatchEnterSpotRecord(battleObject);
        }

        void RemoveAnyExistingGroundEffect()
        {
            // The ToList copy keeps the loop valid even if RemoveBattleObject takes the object out
            // of this list.
            foreach (var battleObject in battleObjectsHere.Where(x => x.template.IsGroundEffect()).ToList())
            {
                SceneCombat.battle.RemoveBattleObject(battleObject);
                
                // Also remove the graphical object from the board
                GraphicBattleObject graphicObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
                if (graphicObject != null)
                {
                    graphicObject.Remove();
                }
            }
        }

        private async Task DispatchEnterSpotRecord(BattleObject battleObject)
        {
            EnterSpotRecord record = new EnterSpotRecord(battleObject, this);
            await record.RecordAndDispatch(ownerContext);
        }

        public void Remove(BattleObject battleObject)
        {
            battleObjectsHere.Remove(battleObject);
            battleObject.OnRemoveFromSpot(this);
        }

        /// <summary>
        /// Looks up this position in the grid's traversal map, and a position missing from the map
        /// costs 0.
        /// </summary>
        public int GetTraversalDamage(BattleObject traveler)
        {
            if (grid.traversalDamageMap.ContainsKey(position))
            {
                return grid.traversalDamageMap[position];
            }
            return 0;
        }

        public int GetThreatenedDamage(BattleObject traveler)
        {
            if (grid.threatenedDamageMap.ContainsKey(position))
            {
                return grid.threatenedDamageMap[position];
            }
            return 0;
        }

        public bool IsInFrontRow()
        {
            return position.y == 0;
        }

        /// <summary>
        /// A negative distance for this spot gives false; otherwise a strictly smaller distance
        /// than the starting point's means closer. For example, 1 against 3 gives true, and 2
        /// against 2 gives false.
        /// </summary>
        public bool IsCloserToFront(GridSpot startingPoint)
        {
            int ourDistance = grid.distanceToFront.Get(this.position);
            int otherDistance = grid.distanceToFront.Get(startingPoint.position);
            if (ourDistance < 0)
            {
                return false;
            }
            return ourDistance < otherDistance;
        }

        public bool IsFurtherFromFront(GridSpot startingPoint)
        {
            // Both distances are read from distanceToBack; a smaller one means further from the
            // front.
            int ourDistance = grid.distanceToBack.Get(this.position);
            int otherDistance = grid.distanceToBack.Get(startingPoint.position);
            // As in IsCloserToFront, a negative value for this spot gives false.
            if (ourDistance < 0)
            {
                return false;
            }
            return ourDistance < otherDistance;
        }

        public override string ToString()
        {
            return string.Format("Spot {0}", position);
        }

        #region New System
        /// <summary>
        /// Add runs first, so ground-effect replacement and the enter-spot record come before the
        /// OnBattleObjectAdded subscribers and the spawn record; one call therefore produces both
        /// records.
        /// </summary>
        public async Task AddBattleObject(BattleObject battleObject)
        {
            await Add(battleObject);
            OnBattleObjectAdded?.Invoke(battleObject, this);

            var record = new SpawnBattleObjectRecord()
            {
                battleObject = battleObject,
                spot = this
            };
            await ownerContext.RecordAndDispatch(record);
        }

        public bool IsPassable(BattleObject traveler, GridMovement movementData)
        {
            // All returns true over an empty list, so an empty spot is always passable and can
            // always be landed in.
            return battleObjectsHere.All(obstacle => traveler.CanPassThrough(obstacle, movementData));
        }

        public bool CanLandIn(BattleObject traveler, GridMovement movementData)
        {
            return battleObjectsHere.All(obstacle => traveler.CanCoexistWith(obstacle, movementData));
        }

        public bool IsBlocked()
        {
            // True when any occupant has a BlockingComponent with blocksObjects set; occupants
            // without that component do not count.
            return battleObjectsHere.Select(x => x.Get<BlockingComponent>()).Where(x => x != null && x.blocksObjects).Any();
        }
        #endregion

        #region Grid UX
        /// <summary>
        /// Works on a copy so the exclusion leaves the real list untouched. The order of preference
        /// is an occupant in the battle's Enemies, then one with a HealthComponent, then one with a
        /// BuffComponent, then the first remaining, and null if none is left. For example, a spot
        /// with a health-bearing object and an enemy yields the enemy.
        /// </summary>
        public BattleObject GetPrimary(BattleObject excludeBattleObject = null)
        {
            List<BattleObject> candidates = new List<BattleObject>(battleObjectsHere);
            if (excludeBattleObject != null)
            {
                candidates.Remove(excludeBattleObject);
            }

            BattleObject result = candidates.FirstOrDefault(x => SceneCombat.battle.Enemies.Contains(x));
            if (result == null)
            {
                result = candidates.FirstOrDefault(x => x.Get<HealthComponent>() != null);
            }
            if (result == null)
            {
                result = candidates.FirstOrDefault(x => x.Get<BuffComponent>() != null);
            }
            if (result == null)
            {
                result = candidates.FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Prefers an occupant listed in the battle's Enemies, otherwise falls back to the first
        /// remaining occupant; returns null when the copy is empty after the exclusion.
        /// </summary>
        public BattleObject GetEnemy(BattleObject excludeBattleObject = null)
        {
            List<BattleObject> candidates = new List<BattleObject>(battleObjectsHere);
            if (excludeBattleObject != null)
            {
                candidates.Remove(excludeBattleObject);
            }

            BattleObject result = candidates.FirstOrDefault(x => SceneCombat.battle.Enemies.Contains(x));
            if (result == null)
            {
                result = candidates.FirstOrDefault();
            }
            return result;
        }
        #endregion
    }
}
