/*
 * Counts recent resource harvests so dialogue can mention them once the player has harvested
 * enough. A static Harvest.resourceHarvested handler, hooked up in the constructor, stores the
 * current world date of each harvest. The topic holds when at least resourceCount of those dates
 * pass the cutoff of daysTimeframe days before now. Both settings come from design JSON. Saving
 * writes only the dates that pass the cutoff, so older ones are dropped on the next load.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Archmage.GameSaveSystems;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerResourceHarvest : TopicTracker
    {
        [Serializable]
        public class TopicTrackerSaveDataResourcesHarvested : TopicTracker.TopicTrackerSaveData
        {
            public List<WorldDate> resourcesHarvested;
        }

        [SerializeField]
        private int daysTimeframe;
        [SerializeField]
        private int resourceCount;

        private List<WorldDate> resourcesHarvested = new List<WorldDate>();

        public TopicTrackerResourceHarvest()
        {
            Harvest.resourceHarvested += ProcessResourcesHarvested;
        }

        ~TopicTrackerResourceHarvest()
        {
            Harvest.resourceHarvested -= ProcessResourcesHarvested;
        }

        /// <summary>
        /// The topic string is ignored. Example: with daysTimeframe 7 and resourceCount 10, the
        /// topic holds once ten stored dates pass the cutoff taken seven days back from now.
        /// </summary>
        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null)
            {
                return false;
            }
            int harvestedCount = GetRecentlyHarvested().Count;
            return harvestedCount >= resourceCount;
        }

        /// <summary>
        /// Keeps the dates for which cutoffDate.IsDatePast returns true. A new list is returned,
        /// and the stored list is left untouched.
        /// </summary>
        private List<WorldDate> GetRecentlyHarvested()
        {
            WorldDate cutoffDate = Game.Instance.Now.SubtractDays(daysTimeframe);
            return resourcesHarvested.Where(x => cutoffDate.IsDatePast(x)).ToList();
        }

        public override bool IsValidForDialogueLine(string topic)
        {
            return IsTopicValid(topic);
        }

        /// <summary>
        /// Only the two settings are copied from the temporary instance read from JSON, and that
        /// instance's harvest handler is detached.
        /// </summary>
        public override void LoadDesignData()
        {
            var json = ResourceLoader.GetFileContents("Data/DynamicDialogue/ResourceHarvestTracker", false);
            var data = JsonUtility.FromJson<TopicTrackerResourceHarvest>(json);
            Harvest.resourceHarvested -= data.ProcessResourcesHarvested;
            this.daysTimeframe = data.daysTimeframe;
            this.resourceCount = data.resourceCount;
        }

        /// <summary>
        /// Only the time of each harvest is kept. The item is not looked at.
        /// </summary>
        private void ProcessResourcesHarvested(Item item)
        {
            this.resourcesHarvested.Add(Game.Instance.Now);
        }

        public TopicTrackerSaveDataResourcesHarvested SaveData()
        {
            var harvestedResources = GetRecentlyHarvested();
            var saveData = new TopicTrackerSaveDataResourcesHarvested();
            saveData.id = "ResourcesHarvested";
            saveData.resourcesHarvested = harvestedResources;
            return saveData;
        }

        public void LoadData(TopicTrackerSaveDataResourcesHarvested data)
        {
            if (data == null)
            {
                resourcesHarvested = new List<WorldDate>();
                return;
            }
            // The saved list is kept by reference, so the Clear in Dispose also empties it.
            this.resourcesHarvested = data.resourcesHarvested;
        }

        public override void Dispose()
        {
            this.resourcesHarvested.Clear();
        }
    }
}
