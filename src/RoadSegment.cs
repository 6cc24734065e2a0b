/*
 * Serializable data pairing a six-character road-direction string with the Tilemap tiles used for
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Archmage
{
    [Serializable]
    public class RoadSegment
    {
        public string roadDirections = "000000";
        public List<Tile> roadTiles = new List<Tile>();
    }
}
