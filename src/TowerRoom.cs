/*
 * Serializable tower data. It includes a parallax target with its multiplier, and a room with its
 * grid cell, type, background sprite name and a private string-to-int store. GetInt returns -1 for
 * a missing key, so a stored -1 cannot be told apart from an absent key. SetInt overwrites a key
 * that exists and adds one that does not. The cost field is marked NonSerialized, so it is
 * excluded from serialization.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage
{
    namespace ChunkyMageTower
    {
        [System.Serializable]
        public class TowerParallaxLayerMultiplier
        {
            public GameObject Target;
            public float Multiplier;
        }

        [System.Serializable]
        public class TowerRoom
        {
            [SerializeField]
            public int X;

            [SerializeField]
            public int Y;

            [SerializeField]
            public string RoomType;

            [SerializeField]
            public string BackgroundSpriteName = "";

            [SerializeField]
            SerializableDictionary<string, int> StoredInts = new();

            [NonSerialized]
            public int cost;

            public int GetInt(string key)
            {
                if (StoredInts.TryGetValue(key, out var result))
                {
                    return result;
                }

                return -1;
            }

            public void SetInt(string key, int value)
            {
                if (StoredInts.ContainsKey(key))
                {
                    StoredInts[key] = value;
                }
                else
                {
                    StoredInts.TryAdd(key, value);
                }
            }
        }
    }

}
