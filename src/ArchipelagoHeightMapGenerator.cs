/*
 * Fills the height of every location in the world dictionary from offset noise, reshapes each
 * height by its position in the map, then passes the map to HeightMapToFeatureShapes.
 * GenerateHeightMap relies on the settings and noiseGeneratorSettings stored by the settings
 * constructor. It changes the locations in place and returns the same dictionary.
 */
using System;
using System.Collections.Generic;
using Defiance;
using UnityEngine;

namespace Archmage
{
    [Serializable]
    public class ArchipelagoHeightMapGenerator: HeightMapGenerator
    {
        [SerializeField] float xOffset;
        [SerializeField] float yOffset;
        [SerializeField] float xScale = 20f;
        [SerializeField] float yScale = 20f;
        [SerializeField] int maxNoiseOctaves = 8;
        [SerializeField] float shapingStrength = 0.30f; // A ratio that controls the blend between the original noise and the redistributed noise. Increasing this lowers the number of land tiles relative to water tiles.
        [SerializeField] float flatteningStrength = 1.45f; // "the amount of strength to apply to the flattening algorithm".
        
        [Space] 
        [SerializeField] float redistributionShapeExponent = 1f;

        public ArchipelagoHeightMapGenerator(){}
        /// <summary>
        /// Field initializers run before this body, so a generator created with new copies the
        /// default scales of 20 and the eight octaves into the noise settings.
        /// </summary>
        public ArchipelagoHeightMapGenerator(HexMapGeneratorSettings settings)
        {
            this.settings = settings;
            formula = FormulaParser.Parse("1/p");

            noiseGeneratorSettings = new NoiseGeneratorSettings();
            noiseGeneratorSettings.xScale = xScale;
            noiseGeneratorSettings.yScale = yScale;
            noiseGeneratorSettings.Octaves = maxNoiseOctaves;
        }

        public override Dictionary<Vector2Int, Location> GenerateHeightMap(System.Random random, Dictionary<Vector2Int, Location> world)
        {
            // Each call draws new offsets, which moves the window of noise being sampled. They are
            // truncated to int when added to the coordinates.
            xOffset = utility.RandomRange(random, -99999, 99999);
            yOffset = utility.RandomRange(random, -99999, 99999);
            
            foreach (var keyValuePair in world)
            {
                keyValuePair.Value.height = GenerateNoiseAtPoint(keyValuePair.Key.x + (int)xOffset, keyValuePair.Key.y + (int)yOffset, noiseGeneratorSettings);
                // Reshaping uses the unshifted coordinates against the map's height and width. The
                // reshaping therefore depends on position in the map, while the noise depends on
                // the offset.
                keyValuePair.Value.height = NoiseUtility.RedistributeElevation(keyValuePair.Key.x, keyValuePair.Key.y, settings.height, settings.width, keyValuePair.Value.height,
                    shapingStrength, flatteningStrength, redistributionShapeExponent, NoiseUtility.TrigProductDistance);
            }
            
            HeightMapToFeatureShapes(random, world, settings);
            
            return world;
        }
    }
}
