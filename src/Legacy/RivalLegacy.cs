/*
 * Serializable record linking a rival id to a character, holding that rival's per-score totals and
 * the score types it excels or struggles in.
 */
using System;
using Defiance;
using UnityEngine;

namespace Archmage.Legacy
{
    [Serializable]
    public class RivalLegacy
    {
        [SerializeField] public int rivalLegacyId;

        [SerializeField] public int characterId;

        [SerializeField] public string excelsInScore;

        [SerializeField] public string strugglesInScore;

        [SerializeField] public SerializableDictionary<string, int> scores = new SerializableDictionary<string, int>();
    }
}
