/*
 * A scene-wide lookup of sprites by name. Awake stores the component in a static field. GetIcon
 * walks the serialized list in order and returns the background sprite of the first entry whose
 * name equals the key, or null if none matches. An instance passed to GetIcon replaces the static
 * one before the search.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.ChunkyMageTower.SceneLevel
{
    public class ChunkyMageTowerIconProvider : MonoBehaviour
    {
        public static ChunkyMageTowerIconProvider instance;

        [SerializeField]
        public List<chunkBackgroundSprites> Sprites = new List<chunkBackgroundSprites>();

        void Awake()
        {
            instance = this;
        }

        public static Sprite GetIcon(string key, ChunkyMageTowerIconProvider newInstance = null)
        {
            if (newInstance != null)
            {
                instance = newInstance;
            }

            foreach (chunkBackgroundSprites item in instance.Sprites)
            {
                if (item.name == key)
                {
                    return item.background;
                }
            }

            return null;
        }
    }
}
