/*
 * Serializable pairing of an edge-direction string with the tiles drawn for it.
 */
using System;
using System.Collections.Generic;
using Defiance;
using UnityEngine.Tilemaps;

namespace Archmage
{
    [Serializable]
    public class EdgeSegment
    {
        public string edgeDirections = "000000";
        public List<Tile> edgeTiles = new List<Tile>();
    }
}
