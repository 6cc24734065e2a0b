/*
 * Serializable record of one signed change to a stat and the world date it takes effect, summed by
 * GameStatsTracker.
 */
using System;
using UnityEngine;

namespace Archmage.GameStats
{
    [Serializable]
    public class GameStatAdjustment
    {
        public GameStatAdjustment(int adjustment, WorldDate worldDate)
        {
            this.adjustment = adjustment;
            this.worldDate = worldDate;
        }
        [SerializeField] public WorldDate worldDate;
        [SerializeField] public int adjustment;
    }
}
