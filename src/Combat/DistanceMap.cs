/*
 * Runs a breadth-first search that counts steps from a set of target spots for one traveler and
 * movement. Generate marks blocked cells, seeds the frontier with the passable targets, then
 * expands one level per pass and records each level's distance. Get reads the result: -2 means
 * blocked, -1 means never reached, and any other value is the step count. The factories only
 * choose the target row, so Generate must still be called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage.Combat
{
    public class DistanceMap
    {
        public List<Vector3Int> targetSpots = new List<Vector3Int>();

        BattleGrid grid;
        BattleObject traveler;
        GridMovement movementData;

        protected int width;
        protected int depth;

        /// <summary>
        /// A key in this table means the position is settled at its distance.
        /// </summary>
        Dictionary<Vector3Int, int> table = new Dictionary<Vector3Int, int>();
        /// <summary>
        /// Filled by MarkObstacles. A position outside the grid has no key, so BlocksPath treats it
        /// as open.
        /// </summary>
        Dictionary<Vector3Int, bool> obstacles = new Dictionary<Vector3Int, bool>();
        List<Vector3Int> frontier = new List<Vector3Int>();

        private int distance;

        public DistanceMap(BattleGrid grid, BattleObject traveler, GridMovement movementData)
        {
            this.grid = grid;
            this.traveler = traveler;
            this.movementData = movementData;
            this.width = grid.gridDimensions.x;
            this.depth = grid.gridDimensions.y;
        }

        public int Get(Vector3Int position)
        {
            // Before Generate runs, both dictionaries are empty, so every position reports -1.
            if(BlocksPath(position))
            {
                return -2;
            }

            if(!table.ContainsKey(position))
            {
                return -1;
            }

            return table[position];
        }

        public Dictionary<Vector3Int, int> Generate()
        {
            // Obstacles have to exist before seeding because CanAdd skips blocked targets.
            // MarkObstacles uses Add, so Generate can run only once per map.
            MarkObstacles();

            AddToFrontier(targetSpots, frontier);

            // Targets get 0, their unsettled passable neighbours get 1, and so on, until a pass
            // finds nothing new.
            distance = 0;
            while(frontier.Any())
            {
                ProcessFrontier();
                distance++;
            }

            return table;
        }

        private void MarkObstacles()
        {
            for(int w = 0; w < width; w++)
            {
                for(int d = 0; d < depth; d++)
                {
                    Vector3Int v = new Vector3Int(w, d);
                    // Passability depends on both the traveler and the movement data, so a map
                    // holds only for that pair.
                    bool block = !grid.GetSpotAtPosition(v).IsPassable(traveler, movementData);
                    obstacles.Add(v, block);
                }
            }
        }

        // handle all nodes in frontier at the same level and calculate frontiers for the next level
        private void ProcessFrontier()
        {
            List<Vector3Int> nextFrontier = new List<Vector3Int>();

            foreach(var position in frontier)
            {
                // A shared neighbour can be queued twice, because CanAdd checks the current
                // frontier and not the list being filled. The repeated write is harmless since
                // both copies carry the same distance.
                table[position] = distance;
                var neighbors = GetNeighboringPositions(position);
                AddToFrontier(neighbors, nextFrontier);
            }

            frontier = nextFrontier.ToList();
        }

        private void AddToFrontier(List<Vector3Int> positions, List<Vector3Int> frontier)
        {
            foreach (var pos in positions)
            {
                if (CanAdd(pos))
                {
                    frontier.Add(pos);
                }
            }
        }

        private bool CanAdd(Vector3Int position)
        {
            if (HasAlreadySeen(position))
            {
                return false;
            }

            if (BlocksPath(position))
            {
                return false;
            }

            if(frontier.Contains(position))
            {
                return false;
            }

            return true;
        }

        private bool HasAlreadySeen(Vector3Int position)
        {
            return table.ContainsKey(position);
        }

        // override this for different behavior, IE diagonals, the cost to expand tiles, etc.
        protected virtual List<Vector3Int> GetNeighboringPositions(Vector3Int position)
        {
            return grid.GetAdjacent(position);
        }

        protected virtual bool BlocksPath(Vector3Int position)
        {
            return obstacles.ContainsKey(position) && obstacles[position];
        }

        public override string ToString()
        {
            string ret = "";
            // Rows print from depth - 1 down to 0, so row 0 comes last. x marks a blocked cell and
            // ? an unreached one.
            for (int d = depth - 1; d >= 0; d--)
            {
                for (int w = 0; w < width; w++)
                {
                    int cost = Get(new Vector3Int(w, d));
                    string s = cost == -2 ? "x" : cost == -1 ? "?" : cost.ToString();
                    ret += s + ", ";
                }

                ret += "\n";
            }

            return ret;
        }

        // a table of every position in a given row in the grid
        private List<Vector3Int> GetRow(int row)
        {
            var spots = new List<Vector3Int>();
            for(int w = 0; w < width; w++)
            {
                spots.Add(new Vector3Int(w, row));
            }
            return spots;
        }

        public static DistanceMap CalculateDistancesToFrontRow(BattleGrid grid, BattleObject traveler, GridMovement movementData)
        {
            DistanceMap map = new DistanceMap(grid, traveler, movementData);

            var targetSpots = map.GetRow(0);
            map.targetSpots = targetSpots;

            return map;
        }

        public static DistanceMap CalculateDistancesToBackRow(BattleGrid grid, BattleObject traveler, GridMovement movementData)
        {
            DistanceMap map = new DistanceMap(grid, traveler, movementData);

            // Row 2 is the back row no matter what the grid depth is.
            var targetSpots = map.GetRow(2);
            map.targetSpots = targetSpots;

            return map;
        }
    }
}
