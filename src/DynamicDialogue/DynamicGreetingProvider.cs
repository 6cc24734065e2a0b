using System.Collections.Generic;
using Archmage.Legacy;
using Defiance;

namespace Archmage.DynamicDialogue
{
    public static class DynamicGreetingProvider
    {
        /// <summary>
        /// Maps tracker topic names to the sheet's objective names. Several topics share "General"
        /// or "Esteem", and topics that are not listed also fall back to "General".
        /// </summary>
        static Dictionary<string, string> objectivesForTopics = new Dictionary<string, string>
        {
            { "AttackedSame", "Attacked Same" },
            { "AttackedOther", "Attacked Other" },
            { "VeryLowHealth", "Very Low Health" },
            { "VeryLowNourishment", "Very Low Nourishment" },
            { "VeryLowSleep", "Very Low Sleep" },
            { "VeryLowWellbeing", "Very Low Wellbeing" },
            { "VeryHighRenown", "Very High Renown" },
            { "VeryHighEsteem", "Esteem" },
            { "VeryHighUnrest", "General" },
            { "VeryHighEnemies", "Enemies" },
            { "VeryBadEconomy", "General" },
            
            { "KilledManyEnemies", "Big Fight" },
            { "MadeLongJourney", "Big Journey" },
            { "ExploredLargeArea", "Big Exploration" },
            { "HarvestedManyResources", "Big Harvest" },
            { "QuestProgress", "Quest Progress" },
            { "RecentlyInsulted", "Insult" },
            { "RecentlyFlattered", "Flattery" },
            { "RecentlyJoked", "General" },
            { "RecentlyPurchased", "Purchase Item" },
            
            { "OfferItem", "Offer" },
            { "NotableWeapon", "Weapon" },
            { "NotableGarb", "Armor" },
            { "Wealth", "Wealth" },
            { "MediumEsteem", "Esteem" },
            { "LowEsteem", "Esteem" },
            
            { "LowRenown", "Low Renown" },
            { "MediumUnrest", "General" },
            { "LowUnrest", "General" },
            { "MediumEnemies", "Enemies" },
            { "LowEnemies", "Enemies" },
            { "MediumEconomy", "General" },
            { "GoodEconomy", "General" },

        };
        
        public static string GetGreeting(Character character)
        {
            // First generate a topic
            var topic = DynamicTopicTracker.GetTopic(character);
            DynamicDialogueLogger.Log("Topic selected: {0}", topic);
            
            // Convert the topic into a DynamicQuest objective via dictionary.
            var objective = GetObjectiveForTopic(character, topic);
            DynamicDialogueLogger.Log("Objective selected: {0}", objective);

            // With our objective in hand, get a template for the objective and parse it
            // and get the resulting line we'll use.
            var line = DynamicDialogueEngine.GetLineForObjective(objective);
            DynamicDialogueLogger.Log("Line processed: {0}", line);
            
            // Finally communicate to the topic tracker that the topic has been used so it can
            // update tracking data.
            if (topic.IsContent())
            {
                // Visit history is recorded only outside encounters, but the topic is always
                // marked as used.
                if (Game.Instance.sceneSetup != SceneSetup.InsideEncounter)
                {
                    TopicTrackerGreetings.ProcessGreeting(character.characterId, topic);
                }
                DynamicTopicTracker.NotifyTopicUsed(topic);
            }
            
            return line;
        }

        static string GetObjectiveForTopic(Character character, string topic)
        {
            if (topic.IsEmpty())
            {
                // Constructive/Positive topics should just use general templates.
                return "General";
            }
            
            // Maps topic tags against the Objective/Topic column Excel.
            if (!objectivesForTopics.TryGetValue(topic, out var objective))
            {
                objective = "General";
            }

            // Rivals get a "Rival " prefix on every objective except General. For example,
            // "Insult" becomes "Rival Insult", so the sheet needs matching rows.
            if (Legacy.RivalLegacyManager.IsCharacterRival(character.characterId) &&
                !objective.Equals("General", System.StringComparison.OrdinalIgnoreCase))
            {
                // We need a rival one
                objective = $"Rival {objective}";
            }
            return objective;
        }
    }
}
