/*
 * Keeps a list of signed adjustments for each stat type name and works out a stat's value at any
 * date by adding up the adjustments up to that date. All access goes through static methods on one
 * shared instance, which Load replaces from JSON, Save serializes and DisposeInstances resets.
 * Setting a value stores only the difference from the value already reached at that time, so the
 * history is purely additive.
 */
using System;
using System.Collections.Generic;
using Defiance;
using QFSW.QC;
using UnityEngine;

namespace Archmage.GameStats
{
    [Serializable]
    public class GameStatsTracker
    {
        /// <summary>
        /// Only this dictionary is serialized, so Save and Load carry every stat's history and
        /// nothing else.
        /// </summary>
        [SerializeField] SerializableDictionary<string, SerializableList<GameStatAdjustment>> dataTrackers = new SerializableDictionary<string, SerializableList<GameStatAdjustment>>();

        [NonSerialized]
        public static GameStatsTracker instance = new GameStatsTracker();


        public static void AddGameStatAdjustment(string type, int adjustment, WorldDate time)
        {
            // Zero changes are dropped, so SetGameStatValue adds nothing when the value already
            // equals the target.
            if (adjustment == 0)
            {
                return;
            }
            instance.dataTrackers.TryGetValue(type, out var dataTracker);
            if (dataTracker == null)
            {
                dataTracker = new SerializableList<GameStatAdjustment>();
                instance.dataTrackers[type] = dataTracker;
            }

            var dataTrackerList = dataTracker.GetList();
            var newGameStatAdjustment = new GameStatAdjustment(adjustment, time);
            // Entries are only appended, so the list stays in date order only while callers pass
            // times that never go backwards; GetValueOfTypeAsOfDate depends on that order.
            dataTrackerList.Add(newGameStatAdjustment);
        }
        
        public static void SetGameStatValue(string type, int value, WorldDate time)
        {
            int currentValueOfType = GetValueOfTypeAsOfDate(type, time);
            // Example: the value at time is 7 and value is 10, so an adjustment of +3 is stored.
            int adjustment = value - currentValueOfType;
            AddGameStatAdjustment(type, adjustment, time);
        }

        public static List<GameStatAdjustment> GetGameStatAdjustmentsOfType(string type)
        {
            instance.dataTrackers.TryGetValue(type, out SerializableList<GameStatAdjustment> dataTracker);
            if (dataTracker == null)
            {
                // An unknown type gets a fresh empty list that is not stored in the dictionary.
                return new List<GameStatAdjustment>();
            }

            return dataTracker.GetList();
        }

        public static int GetValueOfTypeAsOfDate(string type, WorldDate date)
        {
            instance.dataTrackers.TryGetValue(type, out SerializableList<GameStatAdjustment> dataTracker);
            if (dataTracker == null)
            {
                return 0;
            }

            List<GameStatAdjustment> dataTrackerList = dataTracker.GetList();
            int total = 0;
            for (int i = 0; i < dataTrackerList.Count; i++)
            {
                var adjustment = dataTrackerList[i];
                // Adjustments dated exactly at date are counted, and the loop stops at the first
                // later one. Example: +5 on day 1 and +3 on day 3 give 5 on day 2 and 8 on day 3.
                if (date < adjustment.worldDate)
                {
                    break;
                }
                total += adjustment.adjustment;
            }

            return total;
        }
        
        public static int GetValueChangeBetweenDates(string type, WorldDate start, WorldDate end)
        {
            var startVal = GetValueOfTypeAsOfDate(type, start);
            var endVal = GetValueOfTypeAsOfDate(type, end);
            // Example: 5 at start and 12 at end give 7; a drop gives a negative result.
            return endVal - startVal;
        }

        public static void DisposeInstances()
        {
            instance.dataTrackers.Clear();
            instance = new GameStatsTracker();
        }

        public static void Load(string json)
        {
            instance = JsonUtility.FromJson<GameStatsTracker>(json);
        }
        
        public static string Save(bool prettyPrint = true)
        {
            return JsonUtility.ToJson(instance, prettyPrint);
        }
    }
}
