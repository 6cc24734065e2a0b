/*
 * Environment step that returns the world exactly as given and draws nothing from the random
 * source, so the map keeps whatever it held before this step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class SerializationTestEnvironmentGenerator : EnvironmentGenerator
    {
        public override Dictionary<Vector2Int, Location> GenerateEnvironment(System.Random random, Dictionary<Vector2Int, Location> world, float height, float width)
        {
            // Do nothing
            return world;
        }
    }
}
