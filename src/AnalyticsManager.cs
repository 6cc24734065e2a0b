/*
 * Builds analytics events for game milestones such as a new game, game over, purchases, earnings,
 * sleep, combat end and skill upgrades, and sends them as Unity Analytics custom events. Each
 * public event method assembles its own key/value pairs and passes them through MakeData. MakeData
 * adds the event time and the cumulative play duration and logs every pair. PostToAnalytics then
 * sends the result only when Analytics is enabled. Reading the play duration also advances the
 * shared play-time counter on Game.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Defiance;
using UnityEngine.Analytics;

namespace Archmage
{
    public class AnalyticsManager : MonoBehaviour
    {
        void Start()
        {

        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// Starts from the two base keys and copies the caller's pairs after them. Dictionary.Add
        /// throws on a duplicate key, so callers must not reuse ActualTimeOfEvent or
        /// CumulativePlayDuration. Passing null adds nothing.
        /// </summary>
        Dictionary<string, object> MakeData(Dictionary<string, object> data = null)
        {
            // The format yields 29 characters, and index 26 is the colon inside the zzz offset.
            // Remove(26, 1) therefore turns an offset such as +01:00 into +0100, giving a
            // timestamp that ends in GMT+0100.
            var dataToPost = new Dictionary<string, object> {
                { "ActualTimeOfEvent", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz").Remove(26, 1)},
                {"CumulativePlayDuration", Game.Instance.measureCumulativePlayTime.GetCumulativePlayDurationSeconds() }
            };

            if (data != null)
            {
                foreach (var kvp in data)
                {
                    dataToPost.Add(kvp.Key, kvp.Value);
                }
            }

            // Every event is logged here with all its pairs, whether or not it is later sent.
            DLogger.Log("---BEGIN:ANALYTICSTESTDATA---", ProcessTag.analytics);
            foreach (var kvp in dataToPost)
            {
                DLogger.Log(String.Format("{0} = {1}", kvp.Key, kvp.Value), ProcessTag.analytics);
            }

            DLogger.Log("---END:ANALYTICSTESTDATA---", ProcessTag.analytics);

            return dataToPost;
        }
        
        /// <summary>
        /// Aggregate starts from an empty string and prefixes each value with a semicolon, so
        /// values a and b give ";a;b". Substring(1) then drops the leading separator to leave
        /// "a;b". The sequence must be non-empty, because Substring(1) on the empty seed throws.
        /// </summary>
        static string SerializeToString<T,U>( IEnumerable<T> objects, Func<T,U> selector )
        {
            return objects.Select( selector ).Aggregate( "", ( result, current ) => string.Format( "{0};{1}", result, current ) ).Substring(1);
        }

        public void NewGame()
        {
            PostToAnalytics("NewGame", MakeData());
        }

        public void GameOver()
        {

            var time = Game.Instance.Now;

            PostToAnalytics("GameOver", MakeData(
                new Dictionary<string, object>() { 
                    { "Time", time.GetDateTime() },
                    { "GameDurationInWorldTime", (time - Game.Instance.GameStart).InHours },
                    { "GameState", Game.Instance.gameStateJustBeforeGameOver.ToString() },
                    { "GameOverReason", Game.Instance.gameOverReason.ToString() }
                }));
        }

        public void Purchase(int initialGold, int finalGold, SpendDetails extraDetails)
        {
            PostToAnalytics("Purchase", MakeData(
                new Dictionary<string, object>() { 
                    { "InitialGold", initialGold },
                    { "FinalGold", finalGold },
                    { "PurchaseReason", extraDetails.reason.ToString() },
                    { "Item", extraDetails.item.ToTrackingFriendlyString() }
                }));
        }

        public void Earn(int initialGold, int finalGold)
        {
            PostToAnalytics("Earn", MakeData(new Dictionary<string, object>() { 
                    { "InitialGold", initialGold},
                    { "FinalGold", finalGold } 
                }));
        }

        public void Sleep(WorldDate sleepTime, WorldDate wakeTime, Location sleepLocation, float oldStamina, float oldHealth, float oldWellbeing, float newStamina, float newHealth, float newWellbeing, bool wasDrunkBeforeSleep)
        {
            PostToAnalytics("Sleep", 
                MakeData(new Dictionary<string, object>() {
                    {"TimeOfSleep", sleepTime.GetDateTime()},
                    {"TimeOfWakeup", wakeTime.GetDateTime()},
                    {"Location", sleepLocation.NameAndPosition},
                    {"OldStamina", oldStamina},
                    {"NewStamina", newStamina},
                    {"OldHealth", oldHealth},
                    {"NewHealth", newHealth},
                    {"OldWellbeing", oldWellbeing},
                    {"NewWellbeing", newWellbeing},
                    {"WasDrunkBeforeSleeping", wasDrunkBeforeSleep},
                }
 
            ));
        }

        public void ExitCombat(Combat.BattleResult combatResult, int totalRounds, uint totalDurationSeconds, List<Prisoner> captures)
        {
            var dictionary = MakeData(new Dictionary<string, object>() { 
                { "Result", combatResult },
                { "Rounds", totalRounds },
                { "TotalDuration", totalDurationSeconds },
                {"Health", Game.Instance.player.HP},
                {"Stamina", Game.Instance.player.Stamina},
                {"Mana", Game.Instance.player.Ara},
            });

            // Adds the key only when there were captures, which also keeps SerializeToString from
            // being given an empty list.
            if (captures.Count > 0)
            {
                dictionary["CapturedPrisoners"] = SerializeToString(captures, p => p.id + ":" + p.GetName());
            }
            
            PostToAnalytics("CombatEnd", dictionary); 
        }

        public void UpgradeSkill(string skill, float oldPower, float newPower)
        {
            PostToAnalytics("SkillUpgrade", MakeData(new Dictionary<string, object>() { 
                { "Skill", skill },
                { "OldPower", oldPower },
                { "NewPower", newPower }
                }));
        }
        
        public void PostToAnalytics(string title, Dictionary<string, object> data)
        {
            // When Analytics is disabled the event is dropped silently, though MakeData has
            // already logged it and advanced the play-time counter.
            if (Analytics.enabled)
            {
                AnalyticsEvent.Custom(title, data);
            }
        }
    }
}
