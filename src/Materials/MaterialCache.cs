/*
 * Hands out grayscale materials built from a shader found by name. Only the effect amounts 0 and 1
 * are cached, and the static constructor creates those two up front.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Archmage.Materials
{
    using Material = UnityEngine.Material;
    public static class MaterialCache
    {
        private static Dictionary<float, Material> grayscaleByAmount;
        private static readonly Shader shader;

        static MaterialCache()
        {
            grayscaleByAmount = new Dictionary<float, Material>();
            shader = Shader.Find("2DxFX/Standard/GrayScale");

            foreach (var inputOption in new float[] { 0, 1 })
            {
                grayscaleByAmount[inputOption] = CreateGrayScaleMaterial(inputOption);
            }
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so these IDs are ready
        /// when it builds the materials.
        /// </summary>
        private static readonly int EffectAmount = Shader.PropertyToID("_EffectAmount");
        private static readonly int Alpha = Shader.PropertyToID("_Alpha");

        private static Material CreateGrayScaleMaterial(float value)
        {
            Material mat = new Material(shader);
            mat.SetFloat(EffectAmount, value);
            mat.SetFloat(Alpha, 0f);

            return mat;
        }

        /// <summary>
        /// Get the existing material if it exists, otherwise create it
        /// </summary>
        public static Material GetGrayScale(float value)
        {
            // Keys match only as exact floats: 1f hits the cache, but 0.5f or 0.9999f builds a
            // fresh material on every call without storing it.
            grayscaleByAmount.TryGetValue(value, out Material mat);

            if (mat == null)
            {
                mat = CreateGrayScaleMaterial(value);
            }

            return mat;
        }
    }
}
