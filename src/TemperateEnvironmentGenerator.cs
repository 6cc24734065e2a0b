/*
 * Fills in each location of a world map with a moisture value from 0 to 100, a temperature,
 * noise-driven vegetation features and finally a base environment chosen from temperature and
 * moisture. GenerateEnvironment is the entry point: it builds three NoiseGeneratorSettings with
 * random offsets, then runs four passes in a fixed order over the same dictionary, changing each
 * Location in place. The feature pass reads baseEnvironment before AssignEnvironments replaces it,
 * so its water and desert checks see the environment set earlier. Every noise sample divides by
 * the width and height of the settings field, so the instance needs the constructor that takes
 * HexMapGeneratorSettings.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage 
{
    [Serializable]
    public class TemperateEnvironmentGenerator : EnvironmentGenerator
    {
        HexMapGeneratorSettings settings;

        [SerializeField] [Design]
        float xScale_Moisture = 10;
        [SerializeField] [Design]
        float yScale_Moisture = 10;
        [SerializeField] [Design]
        int maxNoiseOctaves_Moisture = 4;
        [Space(1f)]
        [Header("Moisture Noise Settings")]
        float xOffset_MoistureMap;
        float yOffset_MoistureMap;

        [SerializeField] [Design]
        public float xScale_Temperature = 5;
        [SerializeField] [Design]
        public float yScale_Temperature = 5;
        [SerializeField] [Design]
        public int maxNoiseOctaves_Temperature = 4;
        [Space(1f)]
        [Header("Temperature Noise Settings")]
        public float xOffset_TemperatureMap;
        public float yOffset_TemperatureMap;
        /// <summary>
        /// Largest shift the temperature noise can add or remove: the noise is clamped to -1..1 and
        /// then multiplied by this, giving ±5 degrees by default.
        /// </summary>
        [SerializeField] [Design]
        public float temperatureVarience = 5;
        /// <summary>
        /// temperatureMinimum and temperatureMaximum bound the latitude model in
        /// GetTemperatureFromModel, not the final clamp, which uses minTemp and maxTemp.
        /// </summary>
        [SerializeField] [Design]
        public float temperatureMinimum = 10;
        [SerializeField] [Design]
        public float temperatureMaximum = 20;

        [SerializeField] [Design]
        public float xScale_Features = 10;
        [SerializeField] [Design]
        public float yScale_Features = 10;
        [SerializeField] [Design]
        public int maxNoiseOctaves_Features = 4;
        [Space(1f)]
        [Header("Feature Decorations Noise Settings")]
        public float xOffset_Features;
        public float yOffset_Features;

        protected NoiseGeneratorSettings noiseGeneratorSettings_Moisture;
        protected NoiseGeneratorSettings noiseGeneratorSettings_Temperature;
        protected NoiseGeneratorSettings noiseGeneratorSettings_Features;

        /// <summary>
        /// Thresholds on the 0..1 feature noise, with a higher key meaning denser vegetation. All
        /// four keys 0 to 3 are read by index, so removing one throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, float> foliageDensityBreakpoints = new Dictionary<int, float>
        {
            { 3, 0.55f },
            { 2, 0.525f },
            { 1, 0.5f },
            { 0, 0.45f },
        };

        /// <summary>
        /// Final clamp for every temperature. With the defaults the model gives 10..20 and the
        /// noise ±5, so results fall in 5..25 and only the upper bound can be reached.
        /// </summary>
        float minTemp = -15;
        float maxTemp = 25;

        public TemperateEnvironmentGenerator()
        {

        }

        public TemperateEnvironmentGenerator(HexMapGeneratorSettings settings) : base()
        {
            this.settings = settings;
        }

        /// <summary>
        /// Only height is used, by the temperature model. width is passed along but not read.
        /// </summary>
        public override Dictionary<Vector2Int, Location> GenerateEnvironment(System.Random random, Dictionary<Vector2Int,Location> world, float height, float width)
        {
            noiseGeneratorSettings_Moisture = new NoiseGeneratorSettings();
            noiseGeneratorSettings_Temperature = new NoiseGeneratorSettings();
            noiseGeneratorSettings_Features = new NoiseGeneratorSettings();

            // Six offsets are drawn from random in this order. Reordering these lines changes
            // which draw each noise field receives.
            noiseGeneratorSettings_Moisture.xOffset = utility.RandomRange(random, -99999, 99999);
            noiseGeneratorSettings_Moisture.yOffset = utility.RandomRange(random, -99999, 99999);
            noiseGeneratorSettings_Moisture.xScale = xScale_Moisture;
            noiseGeneratorSettings_Moisture.yScale = yScale_Moisture;
            noiseGeneratorSettings_Moisture.Octaves = maxNoiseOctaves_Moisture;

            noiseGeneratorSettings_Temperature.xOffset = utility.RandomRange(random, -99999, 99999);
            noiseGeneratorSettings_Temperature.yOffset = utility.RandomRange(random, -99999, 99999);
            noiseGeneratorSettings_Temperature.xScale = xScale_Temperature;
            noiseGeneratorSettings_Temperature.yScale = yScale_Temperature;
            noiseGeneratorSettings_Temperature.Octaves = maxNoiseOctaves_Temperature;

            noiseGeneratorSettings_Features.xOffset = utility.RandomRange(random, -99999, 99999);
            noiseGeneratorSettings_Features.yOffset = utility.RandomRange(random, -99999, 99999);
            noiseGeneratorSettings_Features.xScale = xScale_Features;
            noiseGeneratorSettings_Features.yScale = yScale_Features;
            noiseGeneratorSettings_Features.Octaves = maxNoiseOctaves_Features;

            // Moisture and temperature must be written before AssignEnvironments reads them.
            // Features come before it because they test the old baseEnvironment.
            GenerateMoistureNoiseMap(world, height, width);
            GenerateTemperatureNoiseMap(world, height, width);
            PopulateMapFeatureDecorations(world, height, width);
            AssignEnvironments(world);

            return world;
        }

        private Dictionary<Vector2Int,Location> GenerateMoistureNoiseMap(Dictionary<Vector2Int,Location> world, float height, float width)
        {          
            foreach(KeyValuePair<Vector2Int,Location> location in world)
            {
                float o = GenerateNoiseAtPointPerlin(location.Key.x, location.Key.y, noiseGeneratorSettings_Moisture);
                // For example, a redistributed value of 0.63 becomes a moisture of 63. The clamp
                // then catches anything the redistribution places outside 0..1.
                location.Value.moisture = NoiseUtility.RedistributePerlinNoiseToPercentage(o); // 0 to 1 for now                
                location.Value.moisture *= 100; // 0 to 100 now
                location.Value.moisture = Mathf.Clamp(location.Value.moisture, 0, 100);
            }

            return world;
        }

        private Dictionary<Vector2Int, Location> GenerateTemperatureNoiseMap(Dictionary<Vector2Int, Location> world, float height, float width)
        {
            foreach (KeyValuePair<Vector2Int, Location> location in world)
            {
                float o = GenerateNoiseAtPointPerlin(location.Key.x, location.Key.y, noiseGeneratorSettings_Temperature);
                o = NoiseUtility.RescaleAndCenter(o,-0.5f, 2); // -1 to 1
                // Whatever range RescaleAndCenter returns, this clamp keeps the noise within -1..1
                // before it is scaled by temperatureVarience.
                o = Mathf.Clamp(o, -1, 1);
                o *= temperatureVarience;

                // Example with the defaults: at y = height/2 the model gives 20. A noise value of
                // -0.4 adds -2, so the stored temperature is 18.
                float modelTemp = GetTemperatureFromModel(location.Key.y, height);
                modelTemp += o;

                location.Value.temperature = Mathf.Clamp(modelTemp, minTemp, maxTemp);
            }

            return world;
        }

        public float GetTemperatureFromModel(float y, float height)
        {
            // Sine over y/height rises from temperatureMinimum at y=0 to temperatureMaximum at
            // y=height/2 and falls back at y=height. For example, y=height/4 gives sin(π/4)≈0.707,
            // and 10+0.707×10≈17.07. A y outside 0..height makes the sine negative, giving a value
            // below the minimum.
            return MathF.Sin((y / height) * MathF.PI) * (temperatureMaximum - temperatureMinimum) + temperatureMinimum;
        }

        private Dictionary<Vector2Int, Location> PopulateMapFeatureDecorations(Dictionary<Vector2Int, Location> world, float height, float width)
        {
            foreach (KeyValuePair<Vector2Int, Location> location in world)
            {
                // Water tiles get no features.
                if (location.Value.baseEnvironment != BaseEnvironments.BodyOfWater)
                {
                    float o = GenerateNoiseAtPointPerlin(location.Key.x, location.Key.y, noiseGeneratorSettings_Features);
                    o = NoiseUtility.RedistributePerlinNoiseToPercentage(o);

                    // The branches test the breakpoints from highest to lowest, so the first match
                    // wins. For example, o=0.53 fails 0.55 but passes 0.525, giving Forest with
                    // density 2, or Cactus on desert with forestDensity left unchanged. o=0.47
                    // adds Foliage on any non-water tile, and values below 0.45 add nothing.
                    // Features are appended, so running this pass twice on the same world adds the
                    // same feature again.
                    if (o >= foliageDensityBreakpoints[3])
                    {
                        if (location.Value.baseEnvironment == BaseEnvironments.Desert)
                        {
                            location.Value.features.Add(EnvironmentFeatures.Cactus);
                        }
                        else
                        {
                            location.Value.features.Add(EnvironmentFeatures.Forest);
                            location.Value.forestDensity = 3;
                        }
                    }
                    else if (o >= foliageDensityBreakpoints[2])
                    {
                        if (location.Value.baseEnvironment == BaseEnvironments.Desert)
                        {
                            location.Value.features.Add(EnvironmentFeatures.Cactus);
                        }
                        else
                        {
                            location.Value.features.Add(EnvironmentFeatures.Forest);
                            location.Value.forestDensity = 2;
                        }
                    }
                    else if (o >= foliageDensityBreakpoints[1])
                    {
                        if (location.Value.baseEnvironment == BaseEnvironments.Desert)
                        {
                            location.Value.features.Add(EnvironmentFeatures.Cactus);
                        }
                        else
                        {
                            location.Value.features.Add(EnvironmentFeatures.Forest);
                            location.Value.forestDensity = 1;
                        }
                    }
                    else if (o >= foliageDensityBreakpoints[0])
                    {
                        location.Value.features.Add(EnvironmentFeatures.Foliage);
                    }
                }
            }

            return world;
        }

        private Dictionary<Vector2Int, Location> AssignEnvironments(Dictionary<Vector2Int, Location> world)
        {
            foreach (KeyValuePair<Vector2Int, Location> location in world)
            {
                if (location.Value.baseEnvironment != BaseEnvironments.BodyOfWater)
                {
                    // The lookup uses the temperature and moisture set by the two noise passes.
                    var newEnv = EnvironmentLookupTable.LookupEnvironment(location.Value.temperature, location.Value.moisture);
                    if (newEnv == BaseEnvironments.Bog)
                    {
                        // A tile that would become Bog turns into Grasslands when ContainsAny
                        // reports Hill or Mountain among its features. The continue skips the
                        // plain assignment below so Bog does not overwrite it.
                        if (location.Value.features.ContainsAny(new List<EnvironmentFeatures> { EnvironmentFeatures.Hill, EnvironmentFeatures.Mountain }))
                        {
                            location.Value.baseEnvironment = BaseEnvironments.Grasslands;
                            continue;
                        }
                    }

                    location.Value.baseEnvironment = newEnv;                    
                }
                else
                {
                    // Water keeps its environment but its moisture is raised by 90 and capped at
                    // 100. For example, 5 becomes 95 and 30 becomes 100.
                    location.Value.moisture = Mathf.Clamp(location.Value.moisture + 90, 0, 100);
                }
            }

            return world;
        }

        // Using octaves to "increase" the detail
        public float GenerateNoiseAtPointPerlin(float x, float y, NoiseGeneratorSettings noiseSettings)
        {
            // Sums samples for octaves 0 through Octaves inclusive, so 4 octaves means 5 samples,
            // with weights 1/2^i: 1, 0.5, 0.25, 0.125 and 0.0625, totalling 1.9375. Dividing by
            // that total makes the result a weighted average of the samples. A negative Octaves
            // skips the loop and returns 0/0, which is NaN.
            float noise = 0f;
            float maxNoise = 0f;
            for (int i = 0; i <= noiseSettings.Octaves; i++)
            {
                // This is written into the shared settings object before each sample and stays at
                // the last index afterwards.
                noiseSettings.currentOctave = i;
                float frequency = 1 / Mathf.Pow(2,i);
                noise += NoiseUtility.SamplePerlinNoise(x / settings.width, y / settings.height, noiseSettings) * frequency;
                maxNoise += frequency;
            }

            noise /= maxNoise;

            return noise;
        }
    }
}
