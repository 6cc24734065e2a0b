/*
 * Serializable data linking a base environment and hex edge direction to lists of tiles grouped by
 * transition size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Archmage
{
    [System.Serializable]
    public class TransitionData
    {
        public BaseEnvironments myEnvironment;
        public HexDirection edgeDirection;
        public List<TileSizePairClass> transitions = new List<TileSizePairClass>();
    }

    [System.Serializable]
    public class TileSizePairClass
    {
        public TransitionSize size;
        /// <summary>
        /// Unlike transitions, this list has no initializer.
        /// </summary>
        public List<TileBaseID> tiles;
    }
}
