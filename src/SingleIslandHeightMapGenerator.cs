/*
 * Builds a height map shaped as one island. It draws noise offsets from the supplied random source
 * and fills each location with a noise height. It then raises the middle of the map with the trig
 * product curve, which is 1 at the centre and 0 at the edges, before handing the heights to
 * HeightMapToFeatureShapes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Defiance;
using Unity.Mathematics;

namespace Archmage
{
    [Serializable]
    public class SingleIslandHeightMapGenerator : HeightMapGenerator
    {
        [SerializeField]
        protected float xScale = 20;
        [SerializeField]
        protected float yScale = 20;
        [SerializeField]
        protected int maxNoiseOctaves = 8;
        [SerializeField]
        protected float shapingStrength = 0.3f;
        [SerializeField]
        protected float flatteningStrength = 1.45f;
        [Space]
        [SerializeField]
        protected float redistributionShapeExponent = 1.0f;

        public SingleIslandHeightMapGenerator() { }

        public SingleIslandHeightMapGenerator(HexMapGeneratorSettings settings)
        {
            this.settings = settings;
        }

        public override Dictionary<Vector2Int, Location> GenerateHeightMap(System.Random random, Dictionary<Vector2Int, Location> world)
        {
            noiseGeneratorSettings = new NoiseGeneratorSettings();

            noiseGeneratorSettings.xScale = xScale;
            noiseGeneratorSettings.yScale = yScale;
            noiseGeneratorSettings.Octaves = maxNoiseOctaves;
            // The offsets come from the supplied random source, so the noise field shifts with it
            // rather than staying fixed.
            noiseGeneratorSettings.xOffset = utility.RandomRange(random, -99999, 99999);
            noiseGeneratorSettings.yOffset = utility.RandomRange(random, -99999, 99999);

            foreach (var pair in world)
            {
                pair.Value.height = GenerateNoiseAtPoint(pair.Key.x, pair.Key.y, noiseGeneratorSettings);
                // Overwrites the noise height with its reshaped value. With the default strengths,
                // a centre tile becomes (h + 0.3) / 1.45 and an edge tile h / 1.45, so edges sit
                // lower than the centre for the same noise.
                pair.Value.height = NoiseUtility.RedistributeElevation(pair.Key.x, pair.Key.y, settings.height, settings.width, pair.Value.height, shapingStrength, flatteningStrength, redistributionShapeExponent, NoiseUtility.TrigProductDistance);
            }

            // Runs once every location has its final height.
            HeightMapToFeatureShapes(random, world, settings);

            return world;
        }
    }
}
