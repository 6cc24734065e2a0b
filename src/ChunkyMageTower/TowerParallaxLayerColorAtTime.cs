/*
 * A serializable pair of a time value and a colour.
 */
using System;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    [Serializable]
    public class TowerParallaxLayerColorAtTime
    {
        public float Time;
        public Color Color;
    }
}
