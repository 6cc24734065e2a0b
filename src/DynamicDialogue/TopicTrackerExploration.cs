/*
 * Records the world date each time a top-level location becomes known, and makes the exploration
 * topic valid when enough such dates fall within a recent window of days. The constructor
 * subscribes to the static Location.locationKnownSet event. History is trimmed to the window when
 * saved and replaced wholesale when loaded through the DynamicTopicTracker bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerExploration : TopicTracker
    {
        [SerializeField] private int daysTimeframe;
        [SerializeField] private int hexesExploredThreshold;
        /// <summary>
        /// Holds one entry per newly known top-level location.
        /// </summary>
        private List<WorldDate> hexesExplored = new List<WorldDate>();

        public TopicTrackerExploration()
        {
            Location.locationKnownSet += ProcessLocationKnown;
        }

        ~TopicTrackerExploration()
        {
            Location.locationKnownSet -= ProcessLocationKnown;
        }

        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null) return false;
            // The topic name is not checked. Example: with threshold 5, five recorded dates that
            // pass the cutoff make it valid.
            return GetRecentlyExplored().Count >= hexesExploredThreshold;
        }

        private List<WorldDate> GetRecentlyExplored()
        {
            WorldDate cutoffDate = Game.Instance.Now.SubtractDays(daysTimeframe);
            // The cutoff is daysTimeframe days before now, and IsDatePast against it selects the
            // entries that count.
            return hexesExplored.Where(x => cutoffDate.IsDatePast(x)).ToList();
        }

        public override bool IsValidForDialogueLine(string topic)
        {
            return IsTopicValid(topic);
        }

        public override void LoadDesignData()
        {
            var data = JsonUtility.FromJson<TopicTrackerExploration>(
                GameSaveSystems.ResourceLoader.GetFileContents("Data/DynamicDialogue/ExplorationTracker"));
            // Settings come from a throwaway instance, and its handler is taken off the static
            // event so discoveries are recorded only here.
            Location.locationKnownSet -= data.ProcessLocationKnown;
            daysTimeframe = data.daysTimeframe;
            hexesExploredThreshold = data.hexesExploredThreshold;
        }

        /// <summary>
        /// Counts only the change from unknown to known, so setting an already known location again
        /// adds nothing. Child locations, those with a parent, are ignored. Example: previous
        /// false, known true and no parent records one date.
        /// </summary>
        private void ProcessLocationKnown(bool previous, bool known, Location location)
        {
            if (previous) return;
            if (!known) return;
            if (location.ParentLocation != null) return;
            hexesExplored.Add(Game.Instance.Now);
        }

        [Serializable]
        public class TopicTrackerSaveDataExploration : TopicTrackerSaveData
        {
            public List<WorldDate> hexesExplored;
        }

        public TopicTrackerSaveDataExploration SaveData()
        {
            // Only entries that pass the cutoff filter are written, so older history is dropped on
            // save.
            List<WorldDate> hexes = GetRecentlyExplored();
            return new TopicTrackerSaveDataExploration
            {
                id = "Explored", hexesExplored = hexes
            };
        }

        public void LoadData(TopicTrackerSaveDataExploration data)
        {
            // A null section resets history to an empty list.
            if (data == null)
            {
                hexesExplored = new List<WorldDate>();
                return;
            }

            hexesExplored = data.hexesExplored;
        }

        /// <summary>
        /// Clears recorded history; the event subscription remains.
        /// </summary>
        public override void Dispose()
        {
            hexesExplored.Clear();
        }
    }
}
