/*
 * Turns the unrest of the town at the player's position into dialogue topics by comparing it with
 * two thresholds read from design JSON. Unrest at or above veryHighThreshold is high, at or below
 * lowThreshold is low, and anything strictly between them is medium. The topic check and the
 * dialogue-line check use different topic names for these three bands. Only the dialogue-line
 * check logs an unknown name.
 */
using Defiance;
using UnityEngine;
using System;
using Archmage.GameSaveSystems;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerUnrest : TopicTracker
    {
        [SerializeField]
        private int veryHighThreshold;
        [SerializeField]
        private int lowThreshold;

        /// <summary>
        /// Accepts VeryHighUnrest, LowUnrest and MediumUnrest. Example with thresholds 80 and 20:
        /// unrest 80 is very high, 20 is low, and 50 is medium. Away from a town, every topic is
        /// false.
        /// </summary>
        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null)
            {
                return false;
            }
            Player player = Game.Instance.player;
            Town town = Game.Instance.world.GetTown(player.currentLocation.Position);
            if (town == null)
            {
                return false;
            }
            if (topic == "VeryHighUnrest")
            {
                return town.unrest >= veryHighThreshold;
            }
            else if (topic == "LowUnrest")
            {
                return town.unrest <= lowThreshold;
            }
            else if (topic == "MediumUnrest")
            {
                return town.unrest < veryHighThreshold && town.unrest > lowThreshold;
            }
            return false;
        }

        /// <summary>
        /// Accepts UnrestHigh, UnrestLow and UnrestMedium, with the same bands as IsTopicValid.
        /// </summary>
        public override bool IsValidForDialogueLine(string topic)
        {
            if (Game.Instance == null)
            {
                return false;
            }
            Player player = Game.Instance.player;
            Town town = Game.Instance.world.GetTown(player.currentLocation.Position);
            if (town == null)
            {
                return false;
            }
            if (topic == "UnrestHigh")
            {
                return town.unrest >= veryHighThreshold;
            }
            else if (topic == "UnrestLow")
            {
                return town.unrest <= lowThreshold;
            }
            else if (topic == "UnrestMedium")
            {
                return town.unrest < veryHighThreshold && town.unrest > lowThreshold;
            }

            DLogger.Error($"TopicTrackerUnrest tried to evaluate an unknown topic {topic}");
            return false;
        }

        /// <summary>
        /// Only the two thresholds are taken from the instance read from JSON.
        /// </summary>
        public override void LoadDesignData()
        {
            var json = ResourceLoader.GetFileContents("Data/DynamicDialogue/UnrestTracker", false);
            var data = JsonUtility.FromJson<TopicTrackerUnrest>(json);
            this.veryHighThreshold = data.veryHighThreshold;
            this.lowThreshold = data.lowThreshold;
        }
    }
}
