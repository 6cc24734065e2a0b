/*
 * Models the combat board as a 5-by-3 set of GridSpot objects keyed by (column, row, 0) and
 * computes per-position data for movement choices. ResetGrid rebuilds the spots and subscribes the
 * battle to each spot's OnBattleObjectAdded event. UpdateDataMaps rebuilds the front and back
 * distance maps and sums buff threat and traversal amounts per position. FindBestPaths runs a
 * breadth-first search from an origin, keeps the cheapest Route per reached position, then drops
 * routes whose end cannot be landed in. The targeting helpers scan a column from row 0 upward for
 * blocking objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat
{
    public class BattleGrid
    {
        /// <summary>
        /// Set by ResetGrid; x is the column count and y the row count, and both this class and
        /// BlockingComponent loop over them.
        /// </summary>
        public Vector2Int gridDimensions;
        /// <summary>
        /// Spots created by ResetGrid have z equal to 0, so a lookup with any other z finds
        /// nothing.
        /// </summary>
        public Dictionary<Vector3Int, GridSpot> spots = new Dictionary<Vector3Int, GridSpot>();

        public DistanceMap distanceToFront;
        public DistanceMap distanceToBack;
        /// <summary>
        /// Positions that no buff covers are absent rather than stored as zero.
        /// </summary>
        public Dictionary<Vector3Int, int> traversalDamageMap = new Dictionary<Vector3Int, int>();
        public Dictionary<Vector3Int, int> threatenedDamageMap = new Dictionary<Vector3Int, int>();

        public BattleGrid(Context ownerContext, Battle battle)
        {
            ResetGrid(ownerContext, battle);
        }

        public void ResetGrid(Context ownerContext, Battle battle)
        {
            // The handler is detached from the previous spots before they are dropped, so they
            // stop forwarding OnBattleObjectAdded to the battle.
            foreach (GridSpot gridSpot in spots.Values.ToList())
            {
                gridSpot.OnBattleObjectAdded -= battle.OnBattleObjectAdded;
            }
            spots.Clear();
            // Dimensions are fixed here: 5 columns by 3 rows gives 15 spots, positions (0..4,
            // 0..2, 0).
            gridDimensions = new Vector2Int(5, 3);

            for (int i = 0; i < gridDimensions.x; i++)
            {
                for (int j = 0; j < gridDimensions.y; j++)
                {
                    Vector3Int position = new Vector3Int(i, j, 0);

                    GridSpot spotToAdd = new GridSpot(position, ownerContext, this);
                    spots.Add(position, spotToAdd);

                    spotToAdd.OnBattleObjectAdded += battle.OnBattleObjectAdded;
                }
            }
        }

        /// <summary>
        /// Returns the spots at x+1, x-1, y+1 and y-1 in that order; a missing key leaves its out
        /// variable null, so edge spots get fewer neighbours, e.g. (0,0) yields only (1,0) and
        /// (0,1).
        /// </summary>
        public List<GridSpot> GetCardinalNeighbors(Vector3Int position)
        {
            List<GridSpot> ret = new List<GridSpot>();
            GridSpot neighbor;
            spots.TryGetValue(new Vector3Int(position.x + 1, position.y, position.z), out neighbor);
            GridSpot neighbor2;
            spots.TryGetValue(new Vector3Int(position.x - 1, position.y, position.z), out neighbor2);
            GridSpot neighbor3;
            spots.TryGetValue(new Vector3Int(position.x, position.y + 1, position.z), out neighbor3);
            GridSpot neighbor4;
            spots.TryGetValue(new Vector3Int(position.x, position.y - 1, position.z), out neighbor4);

            if (neighbor != null)
            {
                ret.Add(neighbor);
            }

            if (neighbor2 != null)
            {
                ret.Add(neighbor2);
            }

            if (neighbor3 != null)
            {
                ret.Add(neighbor3);
            }

            if (neighbor4 != null)
            {
                ret.Add(neighbor4);
            }

            return ret;
        }

        /// <summary>
        /// Returns null when the position is not on the grid.
        /// </summary>
        public GridSpot GetSpotAtPosition(Vector3Int position)
        {
            spots.TryGetValue(position, out GridSpot gridSpot);
            return gridSpot;
        }

        public GridSpot GetSpotWithBattleObject(BattleObject battleObject)
        {
            // Scans every spot and returns the first that holds the object, or null if none does.
            return spots.Values.FirstOrDefault(x => x.battleObjectsHere.Contains(battleObject));
        }

        public List<GridSpot> GetAllSpots()
        {
            return spots.Values.ToList();
        }

        /// <summary>
        /// Each 2D target point becomes an offset (center is the zero vector, so the offset equals
        /// the point) added to selectedPosition, and only results on the grid are kept; e.g.
        /// selected (2,1) with points (0,0) and (0,2) gives (2,1) only, since row 3 does not exist.
        /// </summary>
        public List<GridSpot> GetSpots(Vector3Int selectedPosition, List<Vector2Int> targetPoints)
        {
            var ret = new List<GridSpot>();
            var offsetsFromSelected = new List<Vector3Int>();

            Vector3Int center = new Vector3Int(0, 0, 0);
            foreach (Vector2Int targetPoint in targetPoints)
            {
                var offset = (new Vector3Int(targetPoint.x, targetPoint.y, 0) - center);
                offsetsFromSelected.Add(offset);
            }

            foreach (Vector3Int offset in offsetsFromSelected)
            {
                if (spots.TryGetValue(selectedPosition + offset, out var spot))
                {
                    ret.Add(spot);
                }
            }

            return ret;
        }

        public void Test()
        {
            
        }

        public void UpdateDataMaps(BattleObject traveler, GridMovement movementData)
        {
            // Each call replaces all four maps; the threat and traversal maps depend only on the
            // buffs currently present, not on the traveler or movement data.
            ProcessDistanceCalculations(traveler, movementData);
            ProcessThreat();
            ProcessTraversal();
        }

        private void ProcessDistanceCalculations(BattleObject traveler, GridMovement movementData)
        {
            // Both maps are constructed first and then filled by their Generate calls.
            distanceToFront = DistanceMap.CalculateDistancesToFrontRow(this, traveler, movementData);
            distanceToBack = DistanceMap.CalculateDistancesToBackRow(this, traveler, movementData);

            distanceToFront.Generate();
            distanceToBack.Generate();
        }

        private void ProcessTraversal()
        {
            // A fresh dictionary is made on each call so totals never carry over between updates.
            traversalDamageMap = new Dictionary<Vector3Int, int>();
            foreach (BattleBuff buff in spots.Values.SelectMany(spot => spot.battleObjectsHere).Select(battleObject => battleObject.Get<BuffComponent>()).Where(component => component != null).SelectMany(component => component.buffs).Where(buff => buff.myTemplate.traversalThreat > 0).ToList())
            {
                // Every buff with positive traversalThreat, on any object with a BuffComponent on
                // any spot, adds its amount to each of its traversalSpots; e.g. buffs of 2 and 3
                // both covering (1,1) give (1,1) a total of 5.
                var additionalDamage = buff.myTemplate.traversalThreat;
                foreach (GridSpot additionalSpot in buff.traversalSpots)
                {
                    if (traversalDamageMap.ContainsKey(additionalSpot.position))
                    {
                        traversalDamageMap[additionalSpot.position] += additionalDamage;
                    }
                    else
                    {
                        traversalDamageMap.Add(additionalSpot.position, additionalDamage);
                    }
                }
            }
        }

        private void ProcessThreat()
        {
            // Rebuilt from scratch like the traversal map; each buff with positive threatAmount
            // adds that amount to every position in its threatenedSpots.
            threatenedDamageMap = new Dictionary<Vector3Int, int>();

            foreach (BattleBuff buff in spots.Values.SelectMany(spot => spot.battleObjectsHere).Select(battleObject => battleObject.Get<BuffComponent>()).Where(component => component != null).SelectMany(component => component.buffs).Where(buff => buff.myTemplate.threatAmount > 0).ToList())
            {
                var additionalThreat = buff.myTemplate.threatAmount;
                foreach (GridSpot additionalSpot in buff.threatenedSpots)
                {
                    if (threatenedDamageMap.ContainsKey(additionalSpot.position))
                    {
                        threatenedDamageMap[additionalSpot.position] += additionalThreat;
                    }
                    else
                    {
                        threatenedDamageMap.Add(additionalSpot.position, additionalThreat);
                    }
                }
            }
        }

        /// <summary>
        /// A candidate move: path lists the positions stepped into after startingPoint (the start
        /// itself is not in path), traversalCost accumulates step by step, and threatCost is filled
        /// in afterwards for the end position only.
        /// </summary>
        public class Route
        {
            public int traversalCost;
            public int threatCost;
            public List<Vector3Int> path;
            public Vector3Int startingPoint;

            public Route(Vector3Int startingPoint)
            {
                this.path = new List<Vector3Int>();
                this.traversalCost = 0;
                this.threatCost = 0;
                this.startingPoint = startingPoint;
            }

            /// <summary>
            /// startingPoint is left at its default of (0,0,0).
            /// </summary>
            public Route()
            {
                this.path = new List<Vector3Int>();
                this.traversalCost = 0;
                this.threatCost = 0;
            }

            public static Route CreateEmptyRoute()
            {
                return new Route();
            }

            /// <summary>
            /// Copies the path list so that branches extending the same route never share a list;
            /// the new route's threatCost starts at 0 rather than being carried over.
            /// </summary>
            public Route CreateNewPathWith(GridSpot next, BattleObject battleObject)
            {
                Route newRoute = new Route(this.startingPoint);
                newRoute.traversalCost = this.traversalCost + next.GetTraversalDamage(battleObject);
                newRoute.path = this.path.ToList();
                newRoute.path.Add(next.position);
                return newRoute;
            }

            public bool HasValidDestination(BattleGrid grid, BattleObject traveler, GridMovement movementData)
            {
                // An empty path means staying in place, which is accepted without asking the spot
                // whether the traveler can land there.
                if (this.path.Count == 0)
                {
                    return true;
                }

                return this.GetDestination(grid).CanLandIn(traveler, movementData);
            }

            /// <summary>
            /// A route advances when it ends on a lower y than where it started, e.g. start (2,2)
            /// ending at (2,1); an empty path neither advances nor retreats.
            /// </summary>
            public bool IsAdvancing()
            {
                if (path.None())
                {
                    return false;
                }

                return path.Last().y < this.startingPoint.y;
            }

            public bool IsRetreating()
            {
                if (path.None())
                {
                    return false;
                }

                return path.Last().y > this.startingPoint.y;
            }

            public GridSpot GetStartingPoint(BattleGrid grid)
            {
                // The dictionary indexer throws KeyNotFoundException if the position is not on the
                // grid.
                return grid.spots[this.startingPoint];
            }

            public GridSpot GetDestination(BattleGrid grid)
            {
                // With no steps the destination is the starting point itself.
                Vector3Int result = this.path.Count > 0 ? this.path.Last() : this.startingPoint;
                return grid.spots[result];
            }

            public int GetCost()
            {
                return this.traversalCost + this.threatCost;
            }

            public override string ToString()
            {
                // Shows the destination, the step count and the total cost, or "stay" for an empty
                // path.
                string destination = this.path.Count > 0 ? this.path.LastOrDefault().ToString() : "stay";
                return $"{destination}: {this.path.Count} - Cost={this.GetCost()}";
            }
        }

        /// <summary>
        /// Breadth-first search: the frontier holds (position, parent) pairs, and each dequeue
        /// extends the parent's current best route by one step. A position's stored route is
        /// replaced only when the new one is strictly cheaper; otherwise that branch stops.
        /// Branches stop at range steps and never re-enter a position already on their own path.
        /// utility.While repeats the body while the frontier has entries.
        /// </summary>
        public List<Route> FindBestPaths(int range, GridSpot origin, BattleObject traveler)
        {
            var bestRoutes = new Dictionary<Vector3Int, BattleGrid.Route>();
            var frontier = new Queue<(Vector3Int current, Vector3Int parent)>();
            GridMovement movementData = new GridMovement();
            // Only maxDistance is set; the passability and landing checks below read this movement
            // data.
            movementData.maxDistance = range;

            // Only passable neighbours of the origin are queued as first steps.
            foreach (Vector3Int adjacent in GetAdjacent(origin.position).Where(x => this.spots[x].IsPassable(traveler, movementData)))
            {
                frontier.Enqueue((adjacent, origin.position));
            }
            // The origin gets an empty route with cost 0, so the first dequeued entries find their
            // parent in bestRoutes.
            bestRoutes.Add(origin.position, new BattleGrid.Route(origin.position));

            utility.While(() => frontier.Count > 0, () =>
            {
                var toCheck = frontier.Dequeue();

                Vector3Int currentPosition = toCheck.current;
                Vector3Int oldPosition = toCheck.parent;

                // The parent always has an entry, because a position is enqueued only after its
                // own route was stored; the parent's route is read at dequeue time, so a cheaper
                // replacement made in the meantime is the one extended.
                var newRoute = bestRoutes[oldPosition].CreateNewPathWith(this.spots[currentPosition], traveler);

                if (!bestRoutes.ContainsKey(currentPosition))
                {
                    //Store the shortest path to that node
                    bestRoutes.Add(currentPosition, newRoute);
                }
                else if (newRoute.GetCost() < bestRoutes[currentPosition].GetCost())
                {
                    bestRoutes[currentPosition] = newRoute;
                }
                else
                {
                    return utility.LoopState.CONTINUE;
                }

                // path.Count is the step count; with range 2, a two-step route is stored but not
                // extended further.
                if (newRoute.path.Count >= range)
                {
                    return utility.LoopState.CONTINUE;
                }

                // Only passable spots are expanded, as with the origin's first ring.
                foreach (Vector3Int target in GetAdjacent(currentPosition).Select(x => this.spots[x]).Where(x => x.IsPassable(traveler, movementData)).Select(x => x.position))
                {
                    // Skipping positions already on this route prevents cycles within a single
                    // branch.
                    if (newRoute.path.Contains(target))
                    {
                        continue;
                    }

                    frontier.Enqueue((target, currentPosition));
                }

                return utility.LoopState.CONTINUE;
            }, 1000);
            // Positions the traveler cannot end on are removed only after the search, so they
            // still served as stepping stones; keys are collected first because a dictionary
            // cannot be changed while it is being enumerated.
            var toRemove = new List<Vector3Int>();

            foreach (var kvp in bestRoutes)
            {
                var (key, route) = kvp;
                if (!route.HasValidDestination(this, traveler, movementData))
                {
                    toRemove.Add(key);
                }
            }

            foreach (Vector3Int key in toRemove)
            {
                bestRoutes.Remove(key);
            }

            foreach (var kvp in bestRoutes)
            {
                var (key, route) = kvp;
                var spot = spots[key];

                // Threat counts only at the destination and is added after the search, so
                // cheaper-route comparisons during the search use traversal cost alone; e.g.
                // traversal steps costing 1 and 2 with threat 4 at the end give GetCost 7.
                route.threatCost = spot.GetThreatenedDamage(traveler);
            }

            return bestRoutes.Values.ToList();
        }

        /// <summary>
        /// Order is left, right, y+1, y-1; positions off the grid are filtered out.
        /// </summary>
        public List<Vector3Int> GetAdjacent(Vector3Int point)
        {
            Vector3Int left = new Vector3Int(point.x - 1, point.y, point.z);
            Vector3Int right = new Vector3Int(point.x + 1, point.y, point.z);
            Vector3Int forward = new Vector3Int(point.x, point.y + 1, point.z);
            Vector3Int back = new Vector3Int(point.x, point.y - 1, point.z);
            return new List<Vector3Int>() { left, right, forward, back }.Where(x => spots.ContainsKey(x)).ToList();
        }

        /// <summary>
        /// A target counts as blocked when the column scan stops on a different spot object than
        /// the one aimed at.
        /// </summary>
        public bool IsSpotBlockedForPlayer(GridSpot originalTarget)
        {
            var target = GetClosestUnblockedSpotForPlayer(originalTarget);
            return !ReferenceEquals(originalTarget, target);
        }

        /// <summary>
        /// Walks the target's column from row 0 up to the target's row and stops at the first spot
        /// holding an object whose BlockingComponent blocks player targeting; if nothing blocks,
        /// the loop ends on the target itself. For example, target (3,2) with a blocker at (3,1)
        /// returns (3,1), while a blocker at (3,2) itself still returns the target. A target in row
        /// 0 is returned directly.
        /// </summary>
        public GridSpot GetClosestUnblockedSpotForPlayer(GridSpot originalTarget)
        {
            if (originalTarget.position.y == 0)
            {
                return originalTarget;
            }

            var column = originalTarget.position.x;
            var cursor = originalTarget;
            for (int i = 0; i <= originalTarget.position.y; i++)
            {
                var targetPosition = new Vector3Int(column, i, 0);
                cursor = GetSpotAtPosition(targetPosition);

                if (cursor.battleObjectsHere.Select(obj => obj.Get<BlockingComponent>()).Where(obj => obj != null).Any(c => c.blocksPlayerTargeting))
                {
                    break;
                }
            }

            return cursor;
        }
    }
}
