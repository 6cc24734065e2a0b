/*
 * A serializable record of a tower grid cell by X and Y, with a cost defaulting to 100 and the
 * GameObject drawn there.
 */
using System;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    [Serializable]
    public class TowerGridVisited
    {
        public int X;
        public int Y;
        public int Cost = 100;

        public GameObject currentlyRendering;
        
        public TowerGridVisited(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
