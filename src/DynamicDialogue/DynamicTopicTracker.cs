/*
 * Chooses a dynamic conversation topic for an NPC and routes validity checks, topic events and
 * save data to a fixed set of per-subject trackers. LoadData must run first: it reads the topic
 * groups from design data and registers one instance of each tracker. Tracker lookups in GetTopic,
 * Save and Load use First(), which throws while the tracker list is empty. GetTopic walks the
 * groups in order, keeps the topics whose tracker reports them valid, then rolls the group weight
 * and each topic weight in turn. All state is static and shared by every caller, and Save and Load
 * round-trip only the trackers that keep history, as one JSON bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.DynamicDialogue;
using Defiance;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    [Serializable]
    public class DynamicTopicTracker
    {
        /// <summary>
        /// Wrapper whose topicGroupData field matches the root of the topic group design file,
        /// since JsonUtility needs an object rather than a bare list at the top level.
        /// </summary>
        [Serializable]
        private class DynamicTopicGroupData
        {
            public List<DynamicTopicGroup> topicGroupData = new List<DynamicTopicGroup>();
        }

        /// <summary>
        /// Save bundle with one field per history-keeping tracker; each field is initialised so a
        /// fresh bundle serialises with empty sections. Trackers not listed here keep nothing
        /// across a save.
        /// </summary>
        private class DynamicTopicSaveData
        {
            public TopicTrackerEnemyKills.TopicTrackerSaveDataEnemyKills enemyKills =
                new TopicTrackerEnemyKills.TopicTrackerSaveDataEnemyKills();

            public TopicTrackerJourney.TopicTrackerSaveDataJourney
                lastTownPosition = new TopicTrackerJourney.TopicTrackerSaveDataJourney();

            public TopicTrackerExploration.TopicTrackerSaveDataExploration explored =
                new TopicTrackerExploration.TopicTrackerSaveDataExploration();

            public TopicTrackerResourceHarvest.TopicTrackerSaveDataResourcesHarvested
                resources = new TopicTrackerResourceHarvest.TopicTrackerSaveDataResourcesHarvested();

            public TopicTrackerNPCInteractions.TopicTrackerSaveDataNPCInteraction
                interactions = new TopicTrackerNPCInteractions.TopicTrackerSaveDataNPCInteraction();

            public TopicTrackerRecentPurchases.TopicTrackerSaveDataRecentPurchases
                purchases = new TopicTrackerRecentPurchases.TopicTrackerSaveDataRecentPurchases();

            public TopicTrackerGreetings.TopicTrackerSaveDataGreetings
                greetings = new TopicTrackerGreetings.TopicTrackerSaveDataGreetings();
        }

        /// <summary>
        /// Kept in design-file order, and that order sets group priority in GetTopic.
        /// </summary>
        private static List<DynamicTopicGroup> topicGroups = new List<DynamicTopicGroup>();
        /// <summary>
        /// Filled by LoadData with one instance of each tracker type; lookups by type take the
        /// first instance found.
        /// </summary>
        private static List<TopicTracker> trackers = new List<TopicTracker>();

        public static void LoadData()
        {
            // Replaces any groups already held with the ones parsed from the design file.
            topicGroups = JsonUtility
                .FromJson<DynamicTopicGroupData>(
                    GameSaveSystems.ResourceLoader.GetFileContents("Data/DynamicDialogue/DynamicTopicGroups", false)).topicGroupData;
            trackers.Add(new TopicTrackerPlayerHealth());
            trackers.Add(new TopicTrackerPlayerNourishment());
            trackers.Add(new TopicTrackerPlayerStamina());
            trackers.Add(new TopicTrackerPlayerWellbeing());
            trackers.Add(new TopicTrackerPlayerRenown());
            trackers.Add(new TopicTrackerPlayerEsteem());
            trackers.Add(new TopicTrackerUnrest());
            trackers.Add(new TopicTrackerEnemyPopulation());
            trackers.Add(new TopicTrackerEconomy());
            trackers.Add(new TopicTrackerEnemyKills());
            trackers.Add(new TopicTrackerJourney());
            trackers.Add(new TopicTrackerExploration());
            trackers.Add(new TopicTrackerResourceHarvest());
            trackers.Add(new TopicTrackerQuest());
            trackers.Add(new TopicTrackerNPCInteractions());
            trackers.Add(new TopicTrackerRecentPurchases());
            trackers.Add(new TopicTrackerOfferItem());
            trackers.Add(new TopicTrackerEquipment());
            trackers.Add(new TopicTrackerPlayerWealth());
            trackers.Add(new TopicTrackerGreetings());
            // Each tracker reads its own thresholds from its own design file.
            foreach (var trackerKey in trackers)
                trackerKey.LoadDesignData();
        }

        /// <summary>
        /// Returns the name of the first topic that passes validation and both weight rolls, or
        /// null when no group yields one. A group with no valid topics is skipped before its weight
        /// is rolled. If the group roll succeeds but every topic roll fails, the search moves on to
        /// the next group without re-rolling. Example: for groups A then B, where A has one valid
        /// topic whose roll fails, B is tried next.
        /// </summary>
        public static string GetTopic(Character character)
        {
            for (var i = 0; i < topicGroups.Count; i++)
            {
                var topics = GetValidTopicsFromGroup(topicGroups[i], character);
                if (topics.Count == 0) continue;
                if (!topicGroups[i].weight.Roll()) continue;
                var topic = SelectTopic(topics);
                if (topic != null) return topic.name;
            }

            return null;
        }

        /// <summary>
        /// Broadcasts the chosen topic name to every tracker; trackers that do not override
        /// NotifyTopicSelected ignore it.
        /// </summary>
        public static void NotifyTopicUsed(string topic)
        {
            foreach (var tracker in trackers) tracker.NotifyTopicSelected(topic);
        }

        /// <summary>
        /// Keeps the group's topics in their original order, which SelectTopic relies on.
        /// </summary>
        private static List<DynamicTopic> GetValidTopicsFromGroup(DynamicTopicGroup group, Character character)
        {
            var topics = new List<DynamicTopic>();
            foreach (var topic in group.topics)
                if (IsTopicValid(topic, character))
                    topics.Add(topic);

            return topics;
        }

        /// <summary>
        /// A topic is rejected if no tracker maps to its name (logged as an error), if the
        /// greetings tracker reports it as already used with this character, or if its own
        /// tracker's check fails. The repeat check runs before the tracker check.
        /// </summary>
        private static bool IsTopicValid(DynamicTopic topic, Character character)
        {
            var tracker = GetTrackerForTopic(topic);
            if (tracker == null)
            {
                DLogger.Error($"No tracker found for topic: {topic.name}");
                return false;
            }

            if (TopicTrackerGreetings.IsTopicARepeat(character.characterId, topic.name))
                return false;

            return tracker.IsTopicValid(topic.name);
        }

        /// <summary>
        /// Rolls each topic's weight in list order and returns the first success, so earlier topics
        /// are favoured. Returns null if every roll fails.
        /// </summary>
        private static DynamicTopic SelectTopic(List<DynamicTopic> topics)
        {
            foreach (var topic in topics)
                if (topic.weight.Roll())
                    return topic;
            return null;
        }

        /// <summary>
        /// Maps a topic name to the tracker that judges it; several names share one tracker, which
        /// then branches on the name. Names not listed give null. Each arm scans the tracker list
        /// by type, and First() throws if that type was never registered.
        /// </summary>
        private static TopicTracker GetTrackerForTopic(DynamicTopic topic)
        {
            return topic.name switch
            {
                //NPC Interactions
                "AttackedSame" => trackers.OfType<TopicTrackerNPCInteractions>()
                    .First(),
                "AttackedOther" => trackers.OfType<TopicTrackerNPCInteractions>()
                    .First(),
                //Health, Sleep, Nourishment, Wellbeing
                "VeryLowHealth" => trackers.OfType<TopicTrackerPlayerHealth>()
                    .First(),
                "VeryLowNourishment" => trackers.OfType<TopicTrackerPlayerNourishment>()
                    .First(),
                "VeryLowSleep" => trackers.OfType<TopicTrackerPlayerStamina>()
                    .First(),
                "VeryLowWellbeing" => trackers.OfType<TopicTrackerPlayerWellbeing>()
                    .First(),
                //Renown, Esteem, Unrest, Enemies, Economy
                "VeryHighRenown" => trackers.OfType<TopicTrackerPlayerRenown>()
                    .First(),
                "VeryHighEsteem" => trackers.OfType<TopicTrackerPlayerEsteem>()
                    .First(),
                "VeryHighUnrest" => trackers.OfType<TopicTrackerUnrest>()
                    .First(),
                "VeryHighEnemies" => trackers.OfType<TopicTrackerEnemyPopulation>()
                    .First(),
                "VeryBadEconomy" => trackers.OfType<TopicTrackerEconomy>()
                    .First(),
                //EnemyKills
                "KilledManyEnemies" => trackers.OfType<TopicTrackerEnemyKills>()
                    .First(),
                //Journey
                "MadeLongJourney" => trackers.OfType<TopicTrackerJourney>()
                    .First(),
                //Exploration
                "ExploredLargeArea" => trackers.OfType<TopicTrackerExploration>()
                    .First(),
                //Resources Harvested
                "HarvestedManyResources" => trackers.OfType<TopicTrackerResourceHarvest>()
                    .First(),
                //Quest
                "QuestProgress" => trackers.OfType<TopicTrackerQuest>()
                    .First(),
                //Insults, Flattery, Joke
                "RecentlyInsulted" => trackers.OfType<TopicTrackerNPCInteractions>()
                    .First(),
                "RecentlyFlattered" => trackers.OfType<TopicTrackerNPCInteractions>()
                    .First(),
                "RecentlyJoked" => trackers.OfType<TopicTrackerNPCInteractions>()
                    .First(),
                //Purchase, OfferItem
                "RecentlyPurchased" => trackers.OfType<TopicTrackerRecentPurchases>()
                    .First(),
                "OfferItem" => trackers.OfType<TopicTrackerOfferItem>()
                    .First(),
                //Player Gear
                "NotableWeapon" => trackers.OfType<TopicTrackerEquipment>()
                    .First(),
                "NotableGarb" => trackers.OfType<TopicTrackerEquipment>()
                    .First(),
                //Wealth
                "Wealth" => trackers.OfType<TopicTrackerPlayerWealth>()
                    .First(),
                //Medium and Low Topics
                "MediumEsteem" => trackers.OfType<TopicTrackerPlayerEsteem>()
                    .First(),
                "LowEsteem" => trackers.OfType<TopicTrackerPlayerEsteem>()
                    .First(),
                "LowRenown" => trackers.OfType<TopicTrackerPlayerRenown>()
                    .First(),
                "MediumUnrest" => trackers.OfType<TopicTrackerUnrest>()
                    .First(),
                "LowUnrest" => trackers.OfType<TopicTrackerUnrest>()
                    .First(),
                "MediumEconomy" => trackers.OfType<TopicTrackerEconomy>()
                    .First(),
                "GoodEconomy" => trackers.OfType<TopicTrackerEconomy>()
                    .First(),
                _ => null
            };
        }

        /// <summary>
        /// Asks the tracker of type T whether a dialogue line condition holds. If no tracker of
        /// that type is registered, the condition passes by default.
        /// </summary>
        public static bool EvaluateTopic<T>(string topic) where T : TopicTracker
        {
            var tracker = trackers.OfType<T>().FirstOrDefault();
            return tracker == null || tracker.IsValidForDialogueLine(topic);
        }

        /// <summary>
        /// Collects each history-keeping tracker's snapshot into the bundle and serialises it;
        /// prettyPrint only changes formatting. The enemy-kill and exploration snapshots hold only
        /// the entries that pass their time-window filter.
        /// </summary>
        public static string Save(bool prettyPrint = true)
        {
            var bundle = new DynamicTopicSaveData();
            bundle.enemyKills = trackers.OfType<TopicTrackerEnemyKills>().First()
                .SaveData();
            bundle.lastTownPosition = trackers.OfType<TopicTrackerJourney>().First()
                .SaveData();
            bundle.explored = trackers.OfType<TopicTrackerExploration>().First()
                .SaveData();
            bundle.resources = trackers.OfType<TopicTrackerResourceHarvest>().First()
                .SaveData();
            bundle.interactions = trackers.OfType<TopicTrackerNPCInteractions>().First()
                .SaveData();
            bundle.purchases = trackers.OfType<TopicTrackerRecentPurchases>().First()
                .SaveData();
            bundle.greetings = trackers.OfType<TopicTrackerGreetings>()
                .First()
                .SaveData();
            return JsonUtility.ToJson(bundle, prettyPrint);
        }

        /// <summary>
        /// Needs trackers registered by LoadData first. Each tracker replaces its history with the
        /// section it receives.
        /// </summary>
        public static void Load(string json)
        {
            var bundle = JsonUtility.FromJson<DynamicTopicSaveData>(json);
            trackers.OfType<TopicTrackerEnemyKills>().First()
                .LoadData(bundle.enemyKills);
            trackers.OfType<TopicTrackerJourney>().First()
                .LoadData(bundle.lastTownPosition);
            trackers.OfType<TopicTrackerExploration>().First()
                .LoadData(bundle.explored);
            trackers.OfType<TopicTrackerResourceHarvest>().First()
                .LoadData(bundle.resources);
            trackers.OfType<TopicTrackerNPCInteractions>().First()
                .LoadData(bundle.interactions);
            trackers.OfType<TopicTrackerRecentPurchases>().First()
                .LoadData(bundle.purchases);
            trackers.OfType<TopicTrackerGreetings>()
                .First()
                .LoadData(bundle.greetings);
        }

        /// <summary>
        /// Lets every tracker clear its runtime history; the tracker list and topic groups stay in
        /// place.
        /// </summary>
        public static void Dispose()
        {
            foreach (var trackerKey in trackers) trackerKey.Dispose();
        }
    }
}
