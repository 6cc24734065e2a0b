using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Archmage
{
    [Serializable]
    public class RoadSegment
    {
        /// <summary>
        /// One character per hex direction, six in all.
        /// </summary>
        public string roadDirections = "000000";
        public List<Tile> roadTiles = new List<Tile>();
    }

    /// <summary>
    /// Leaves the world unchanged, so tests can run without environment generation.
    /// </summary>
    public class SerializationTestEnvironmentGenerator : EnvironmentGenerator
    {
        public override Dictionary<Vector2Int, Location> GenerateEnvironment(System.Random random, Dictionary<Vector2Int, Location> world, float height, float width)
        {
            // Do nothing
            return world;
        }
    }
}
