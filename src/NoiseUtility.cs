/*
 * Noise and terrain-shaping helpers for height maps. Coordinates are shifted by an offset and
 * multiplied by a scale before Perlin or simplex noise is sampled. Separate curves turn a
 * normalised position into a shaping value that RedistributeElevation blends into a height. The
 * remaining helpers remap values through a polynomial, a sigmoid and its inverse, and measure how
 * spread out location heights are.
 */
using System;
using Unity.Mathematics;
using UnityEngine;

namespace Archmage
{
    public class NoiseGeneratorSettings
    {
        private float xBaseScale;
        private float yBaseScale;

        /// <summary>
        /// Both scales read as the stored base times currentOctave, so a base of 20 at octave 3
        /// gives 60. currentOctave starts at 0, and until it is set every sample point collapses to
        /// the origin.
        /// </summary>
        public float xScale {
            get { return xBaseScale * currentOctave; }
            set { xBaseScale = value; }
        }
        public float yScale {
            get { return yBaseScale * currentOctave; }
            set { yBaseScale = value; }
        }
        public float xOffset = 1;
        public float yOffset = 1;

        [Min(1)]
        public int Octaves = 1;
        public int currentOctave;
    }
    public static class NoiseUtility
    {
        #region PERLIN NOISE
        public static float SamplePerlinNoise(float x, float y, NoiseGeneratorSettings noiseSettings)
        {
            // The sample point is ((x - xOffset) * xScale, (y - yOffset) * yScale); with x 5,
            // xOffset 1 and xScale 0.5, the sample x is 2.
            return SamplePerlinNoise(CalculateSamplePoint(x, y, noiseSettings.xOffset, noiseSettings.yOffset, noiseSettings.xScale, noiseSettings.yScale));
        }


        public static float SamplePerlinNoise(Vector2 point)
        {
            return Mathf.PerlinNoise(point.x, point.y);
        }

        #endregion

        #region SIMPLEX NOISE
        public static float SampleSimplexNoise(float x, float y, NoiseGeneratorSettings noiseSettings)
        {
            return SampleSimplexNoise(CalculateSamplePoint(x, y, noiseSettings.xOffset, noiseSettings.yOffset, noiseSettings.xScale, noiseSettings.yScale));
        }

        public static float SampleSimplexNoise(float x, float y)
        {
            return SampleSimplexNoise(new float2(x, y));
        }

        public static float SampleSimplexNoise(Vector2 point)
        {
            return SampleSimplexNoise(new float2(point.x, point.y));
        }

        public static float SampleSimplexNoise(float2 point)
        {
            // snoise returns roughly -1 to 1, so the result spans about -10 to 10, unlike Perlin's
            // 0-to-1 range.
            return noise.snoise(point) * 10;
        }
        #endregion

        #region PeakMapFunctions 
        private static float GetHeightFromPeakMap(float x, float y, float xOffset, float yOffset, float xScale, float yScale)
        {
            // Scaled distance from (xOffset, yOffset), capped at 1 so that every point at or
            // beyond it gets height 0.
            return GetHillPoint(Mathf.Min(1, Mathf.Sqrt(xScale * Mathf.Pow(x - xOffset, 2) + yScale * Mathf.Pow(y - yOffset, 2))));
        }

        private static float GetHillPoint(float t)
        {
            // Equals (1 - t²)²: 1 at t 0, 0.5625 at t 0.5, and 0 at t 1.
            return (Mathf.Pow((1 - t), 2) * Mathf.Pow(1 + t, 2));
        }
        #endregion

        #region REMAP SHAPE FUNCTIONS
        // x and y coordinates, noise value, noise generator settings, noise features change, noise distance function

        public static float RedistributeElevation(float x, float y, float height, float width, float locationHeight, float ShapingStrength, float flatteningStrength, float redistributionShapeExponent, Func<float, float, float> distanceAction)
        {
            // Maps 0..width onto -1..1, so with width 100, x 25 gives -0.5. y is divided by
            // height, which comes before width in the parameter list.
            var nx = 2 * x / width - 1;
            var ny = 2 * y / height - 1;

            var distance = distanceAction(nx, ny); // 0 to 1
            // The result is (locationHeight + distance^exponent * ShapingStrength) /
            // flatteningStrength. Height 0.5, distance 0.4, exponent 1, shaping 0.3 and flattening
            // 1.45 give 0.62 / 1.45 ≈ 0.428.
            return ExponentialRedistributionCurve(locationHeight, distance, ShapingStrength, flatteningStrength, redistributionShapeExponent);
        }

        private static float ExponentialRedistributionCurve(float locationHeight, float distance, float ShapingStrength, float flatteningStrength, float redistributionShapeExponent)
        {
            return (locationHeight + MathF.Pow(distance, redistributionShapeExponent) * ShapingStrength) / flatteningStrength;
        }

        /// <summary>
        /// Squared curve
        /// </summary>
        /// <param name="nx">-1 to 1 x coordinate</param>
        /// <param name="ny">-1 to 1 y coordinate</param>
        /// <returns>0 to 1</returns>
        public static float SquareBumpDistance(float nx, float ny)
        {
            // 1 at the centre and 0 on any edge; nx 0.5 with ny 0 gives 0.75.
            return (1 - Mathf.Pow(nx, 2)) * (1 - Mathf.Pow(ny, 2));
        }

        /// <summary>
        /// Trigonometric Product Curve Function
        /// </summary>
        /// <param name="nx">-1 to 1 x coordinate</param>
        /// <param name="ny">-1 to 1 y coordinate</param>
        /// <returns>0 to 1</returns>
        public static float TrigProductDistance(float nx, float ny)
        {
            // Both sine factors are 0 or negative across -1..1, so the product is 1 at the centre
            // and 0 at the edges; nx 0.5 with ny 0 gives about 0.707.
            return MathF.Sin((nx - 1) * Mathf.PI / 2) * MathF.Sin((ny - 1) * Mathf.PI / 2);
        }

        /// <summary>
        /// Z = √(x⁴ + y⁴)
        /// </summary>
        /// <param name="nx">-1 to 1 x coordinate</param>
        /// <param name="ny">-1 to 1 y coordinate</param>
        public static float SquircleDistance(float nx, float ny)
        {
            // 0 at the centre and rising outward to about 1.414 at a corner, so it can exceed 1.
            return math.sqrt(Mathf.Pow(nx, 4) + Mathf.Pow(ny, 4));
        }

        /// <param name="nx">-1 to 1 x coordinate</param>
        /// <param name="ny">-1 to 1 y coordinate</param>
        /// <param name="c">3.4 ² * (asqrt(2) - 1). This is how tall the lighthouse tower is, larger values for the square = less damp corners</param>
        public static float HyperBoloidDistance(float nx, float ny, float c)
        {
            // At the centre this equals |c|, and it grows with distance from there.
            return math.sqrt(Mathf.Pow(nx, 2) + Mathf.Pow(ny, 2) + Mathf.Pow(c, 2));
        }
        #endregion


        public static float RedistributePerlinNoiseToPercentage(float x)
        {
            // Clamping first means the polynomial only ever sees inputs from -1 to 1.
            x = System.Math.Clamp(x, 0, 1);
            // Convert from 0 to 1 to -1 to 1
            x = (x - 0.5f) * 2;

            // A fifth-degree polynomial in the remapped value. An input of 0 gives about 0.5005,
            // and 1 gives about 1.003, which the next clamp cuts to 1.
            x = 0.7456707483586527f * math.pow(x, 5) + 0.0030988725715522505f * math.pow(x, 4) - 1.5384068046393095f * math.pow(x, 3) - 0.0034348797511681637f * math.pow(x, 2) + 1.2955130991159803f * x + 0.5005161970057432f;

            x = Mathf.Clamp(x, 0, 1);

            return x;
        }

        /// <summary>
        /// The Sigmoid function outputs from 0 to 1 onto the graph
        /// </summary>
        /// <param name="x">The unbounded X value</param>
        /// <returns>0 to 1</returns>
        public static float Sigmoid(float x)
        {
            // 0 gives 0.5; large positive inputs approach 1 and large negative ones approach 0.
            return 1 / (1 + Mathf.Pow(MathF.E, -x));
        }

        public static float InverseSigmoid(float y)
        {
            // The upper clamp keeps 1 - yScaled above zero. 0.9999 gives about 9.21, 0.5 gives 0,
            // and 0 or below gives negative infinity from the log.
            float yScaled = math.clamp(y, 0, 0.9999f);
            return Mathf.Log(yScaled / (1 - yScaled));
        }

        public static float RescaleAndCenter(float x, float offset, float scalar)
        {
            // The shift is applied before scaling: x 2, offset 1 and scalar 3 give 9.
            return (x + offset) * scalar;
        }


        public static float StandardDeviation(System.Collections.Generic.Dictionary<Vector2Int, Location> world, float average)
        {
            float totalDeviation = 0;
            foreach (var pair in world)
            {
                // The average is supplied by the caller, not computed here.
                totalDeviation += Mathf.Pow(pair.Value.height - average, 2f);
            }

            // Population deviation, dividing by the count; an empty world gives 0/0, which is NaN.
            return Mathf.Sqrt(totalDeviation / world.Count);
        }

        public static Vector2 CalculateSamplePoint(float x, float y, float xOffset, float yOffset, float xScale, float yScale)
        {
            return new Vector2((x - xOffset) * xScale, (y - yOffset) * yScale);
        }      
    }
}
