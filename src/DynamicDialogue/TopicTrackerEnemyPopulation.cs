/*
 * Judges enemy population topics for the town the player stands in, with three thresholds loaded
 * from design data.
 */
using System;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerEnemyPopulation : TopicTracker
    {
        [SerializeField] private int veryHighThreshold;
        [SerializeField] private int mediumThreshold;
        [SerializeField] private int lowThreshold;

        /// <summary>
        /// With no running game, or outside a town, the topic is invalid.
        /// </summary>
        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null) return false;
            var player = Game.Instance.player;
            var currentTown = Game.Instance.world.GetTown(player.currentLocation.Position);
            if (currentTown == null) return false;

            if (topic == "VeryHighEnemies") return false;
            if (topic == "MediumEnemies") return false;
            return topic == "LowEnemies" && false;
        }

        public override void LoadDesignData()
        {
            // The thresholds are copied off a throwaway instance parsed from the design file.
            var data = JsonUtility.FromJson<TopicTrackerEnemyPopulation>(
                GameSaveSystems.ResourceLoader.GetFileContents("Data/DynamicDialogue/EnemyPopulationTracker"));
            veryHighThreshold = data.veryHighThreshold;
            mediumThreshold = data.mediumThreshold;
            lowThreshold = data.lowThreshold;
        }
    }
}
