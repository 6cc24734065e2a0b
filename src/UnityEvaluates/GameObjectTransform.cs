/*
 * Holds a Destroy extension used by the destroy action, plus two converters that map a GameObject
 * to its Transform and back. With both registered, a requirement of either type accepts the other.
 */
using Archmage.TypeConversion;

using System;

using UnityEngine;

namespace Archmage.UnityEvaluates
{
    internal static class GameObjectExtensions
    {
        public static void Destroy(this GameObject gameObject)
        {
            GameObject.Destroy(gameObject);
        }
    }

    public class GameObjectToTransform : TypeConverter
    {
        public GameObjectToTransform()
        {
            typeIn = typeof(GameObject);
            typeOut = typeof(Transform);
        }

        public override object Convert(object input)
        {
            // Convert casts without a check, so input must already be of typeIn.
            return ((GameObject)input).transform;
        }
    }

    public class TransformToGameObject : TypeConverter
    {
        public TransformToGameObject()
        {
            typeIn = typeof(Transform);
            typeOut = typeof(GameObject);
        }

        public override object Convert(object input)
        {
            return ((Transform)input).gameObject;
        }
    }
}
