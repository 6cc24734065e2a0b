/*
 * Sets a layer on a GameObject and, by recursing through its transform's children, on every
 * descendant in its hierarchy.
 */
using System.Runtime.CompilerServices;

using UnityEngine;

namespace Archmage.Utility.Unity
{
    public static class GameObjectExtensions
    {
        public static void SetGameLayerRecursive(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;

            foreach (Transform child in gameObject.transform)
            {
                SetGameLayerRecursive(child.gameObject, layer);
            }
        }
    }
}
