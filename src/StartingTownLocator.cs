using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// Used to find a more committed starting town location
    /// </summary>
    public class StartingTownLocator
    {
        /// <summary>
        /// Returns if this town satisifies all the starting location filters
        /// </summary>
        /// <param name="town"></param>
        /// <returns></returns>
        public static bool SatisfiesAllFilters(Town town, List<Func<Town, bool>> startingTownFilters)
        {
            // An empty filter list passes every town, because All returns true on an empty
            // sequence.
            return startingTownFilters.All(filter => filter(town));
        }

        /// <summary>
        /// Returns if this town is part of an island or peninisula
        /// </summary>
        /// <param name="town"></param>
        /// <returns></returns>
        public static bool LargeEnoughIsland(Town town)
        {
            // More than 25% of the locations within range must be land reachable from the town.
            float landMussFactor = .25f;
            int scanRange = 10;
            // The division fails to give a usable ratio if this list is empty: 0/0 gives NaN, and
            // the comparison is then false.
            List<Location> allLocationsInRange = Game.Instance.world.GetLocationsInRange(town, scanRange); ;
            // Example: 30 connected land tiles out of 100 in range gives 0.3, which is more than
            // 0.25, so true.
            return (((float)GetConnectedLocationsInRange(town, scanRange).Count / (float)allLocationsInRange.Count) > landMussFactor);
        }

        /// <summary>
        /// Returns all connected locations
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static List<Location> GetConnectedLocationsInRange(Location origin, int range)
        {
            // The origin is not added itself; only land neighbours reached within range are
            // counted.
            var locations = new List<Location>();
            GetConnectedLocationsInRange(origin, range, locations);
            return locations;
        }

        /// <summary>
        /// Helper function
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="range"></param>
        /// <param name="connectedLocations"></param>
        private static void GetConnectedLocationsInRange(Location origin, int range, List<Location> connectedLocations)
        {
            // Each step uses one unit of range, so a range of 10 reaches at most 10 steps from the
            // origin.
            if (range <= 0)
                return;

            // Water is skipped and tiles already found are skipped, so no location is counted
            // twice, even where paths cycle.
            // Locations are expanded ring by ring, so each is first reached by its shortest path.
            var frontier = new List<Location> { origin };
            for (int step = 0; step < range; step++)
            {
                var next = new List<Location>();
                foreach (var current in frontier)
                {
                    var neighbors = current.GetNeighbors().Where(x => x.baseEnvironment != BaseEnvironments.BodyOfWater).Where(l => !connectedLocations.Contains(l)).ToList();

                    // Neighbours are added before the next ring is expanded, so they will not be added again.
                    connectedLocations.AddRange(neighbors);
                    next.AddRange(neighbors);
                }
                frontier = next;
            }
        }
    }
}
