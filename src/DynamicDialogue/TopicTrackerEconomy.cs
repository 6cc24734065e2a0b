/*
 * Judges economy topics and dialogue line conditions from the economy value of the town at the
 * player's position, using two thresholds read from design data.
 */
using System;
using Defiance;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerEconomy : TopicTracker
    {
        [SerializeField] private int goodThreshold;
        [SerializeField] private int veryBadThreshold;

        /// <summary>
        /// Bands: at or above goodThreshold is GoodEconomy, at or below veryBadThreshold is
        /// VeryBadEconomy, and anything strictly between is MediumEconomy. Example with thresholds
        /// 60 and 20: 60 is Good, 40 is Medium, 20 is VeryBad. Outside a town every topic is
        /// invalid.
        /// </summary>
        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null) return false;

            var player = Game.Instance.player;
            var currentTown = Game.Instance.world.GetTown(player.currentLocation.Position);
            if (currentTown == null) return false;

            var economy = currentTown.GetEconomy();
            if (topic == "GoodEconomy") return economy >= goodThreshold;
            if (topic == "MediumEconomy") return economy < goodThreshold && economy > veryBadThreshold;
            return topic == "VeryBadEconomy" && economy <= veryBadThreshold;
        }

        /// <summary>
        /// Uses the same bands under dialogue line names. An unrecognised name is logged and then
        /// passes.
        /// </summary>
        public override bool IsValidForDialogueLine(string topic)
        {
            if (Game.Instance == null) return false;

            var player = Game.Instance.player;
            var currentTown = Game.Instance.world.GetTown(player.currentLocation.Position);
            if (currentTown == null) return false;

            var economy = currentTown.GetEconomy();
            if (topic == "EconomyGood") return economy >= goodThreshold;
            if (topic == "EconomyNeutral") return economy < goodThreshold && economy > veryBadThreshold;
            if (topic == "EconomyBad") return economy <= veryBadThreshold;

            DLogger.Error($"TopicTrackerEconomy tried to evaluate an unknown topic {topic}");
            return true;
        }

        public override void LoadDesignData()
        {
            // The parsed instance only carries the two thresholds, which are copied onto this
            // tracker.
            var data = JsonUtility.FromJson<TopicTrackerEconomy>(
                GameSaveSystems.ResourceLoader.GetFileContents("Data/DynamicDialogue/EconomyTracker"));
            goodThreshold = data.goodThreshold;
            veryBadThreshold = data.veryBadThreshold;
        }
    }
}
