/*
 * Abstract contract for a world-generation pass that returns a location grid, given a random
 * source, the existing grid keyed by Vector2Int, and the map height and width.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public abstract class EnvironmentGenerator
    {
        public abstract Dictionary<Vector2Int, Location> GenerateEnvironment(System.Random random, Dictionary<Vector2Int, Location> world, float height, float width);
    }
}
