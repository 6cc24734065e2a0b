/*
 * Exposes two console commands, prefixed "GameStatsTracker.", that add an adjustment to a stat or
 * read its value, both at the current game time from Game.Instance.Now.
 */
using Defiance;
using QFSW.QC;
using UnityEngine;

namespace Archmage.GameStats
{
    [CommandPrefix("GameStatsTracker.")]
    public static class DeveloperTools
    {
        [Command]
        public static void AddGameStatAdjustment(string type, int adjustment)
        {
            var time = Game.Instance.Now;
            GameStatsTracker.AddGameStatAdjustment(type, adjustment, time);
        }

        [Command]
        public static int GetValueOfType(string type)
        {
            var time = Game.Instance.Now;
            return GameStatsTracker.GetValueOfTypeAsOfDate(type, time);
        }
    }
}
