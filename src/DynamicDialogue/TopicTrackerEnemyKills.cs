/*
 * Counts BattleObject deaths by world date and makes the kill topic valid when enough of them fall
 * within a window of days before now. The constructor subscribes to the static death event, so the
 * tracker records deaths from the moment it is created. History is saved and restored through the
 * DynamicTopicTracker bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Combat;
using Defiance;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class TopicTrackerEnemyKills : TopicTracker
    {
        [SerializeField] private int daysTimeframe;
        [SerializeField] private int threshold;
        /// <summary>
        /// Holds one entry per recorded death: the world date at which it happened.
        /// </summary>
        private List<WorldDate> enemyKills = new List<WorldDate>();

        public TopicTrackerEnemyKills()
        {
            BattleObject.OnBattleObjectDied += ProcessDied;
        }

        ~TopicTrackerEnemyKills()
        {
            BattleObject.OnBattleObjectDied -= ProcessDied;
        }

        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null) return false;
            // The topic name is not checked, so any topic routed here is judged by the same count.
            // Example: with threshold 10, ten kills inside the window make it valid.
            return GetValidKills().Count >= threshold;
        }

        private List<WorldDate> GetValidKills()
        {
            // The cutoff is daysTimeframe days before the current world date, and IsDatePast
            // against it decides which entries count.
            WorldDate cutoffDate = Game.Instance.Now.SubtractDays(daysTimeframe);
            return enemyKills.Where(x => cutoffDate.IsDatePast(x)).ToList();
        }

        public override bool IsValidForDialogueLine(string topic)
        {
            return IsTopicValid(topic);
        }

        public override void LoadDesignData()
        {
            var data = JsonUtility.FromJson<TopicTrackerEnemyKills>(
                GameSaveSystems.ResourceLoader.GetFileContents("Data/DynamicDialogue/EnemyKillsTracker"));
            // The instance created by FromJson is used only for its settings. Any death handler it
            // attached is removed so it does not record deaths alongside this tracker.
            BattleObject.OnBattleObjectDied -= data.ProcessDied;
            daysTimeframe = data.daysTimeframe;
            threshold = data.threshold;
        }

        private void ProcessDied(BattleObject battleObject)
        {
            // Records the current date; the dead object itself is not examined.
            enemyKills.Add(Game.Instance.Now);
        }

        [Serializable]
        public class TopicTrackerSaveDataEnemyKills : TopicTrackerSaveData
        {
            public List<WorldDate> dates;
        }

        public TopicTrackerSaveDataEnemyKills SaveData()
        {
            List<WorldDate> dates = GetValidKills();
            return new TopicTrackerSaveDataEnemyKills
            {
                id = "EnemyKills", dates = dates
            };
        }

        /// <summary>
        /// A null section resets history to an empty list.
        /// </summary>
        public void LoadData(TopicTrackerSaveDataEnemyKills data)
        {
            if (data == null)
            {
                enemyKills = new List<WorldDate>();
                return;
            }

            enemyKills = data.dates;
        }

        /// <summary>
        /// Clears recorded history; the event subscription remains.
        /// </summary>
        public override void Dispose()
        {
            enemyKills.Clear();
        }
    }
}
