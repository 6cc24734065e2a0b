/*
 * Lets an NPC talk about a quest they gave the player, choosing the wording by how long the quest
 * has been running. IsTopicValid looks for the first active quest whose "Quest Giver" variable is
 * the current NPC, and excludes one quest by its title. IsValidForDialogueLine repeats that lookup
 * and compares the quest's age in days with three thresholds that LoadDesignData reads from a JSON
 * resource.
 */
using Archmage.DynamicDialogue;
using Archmage.GameSaveSystems;
using Defiance;
using System.Linq;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    [System.Serializable]
    public class TopicTrackerQuest : TopicTracker
    {

        [SerializeField]
        int ageMediumThresholdDays;
        [SerializeField]
        int ageOldThresholdDays;
        [SerializeField]
        int ageVeryOldThresholdDays;

        public override bool IsTopicValid(string topic)
        {
            if (Game.Instance == null)
            {
                return false;
            }

            var npc = Game.Instance.CurrentNPC;
            if (npc == null)
            {
                return false;
            }

            // FirstOrDefault keeps only the first match if this NPC gave several active quests.
            var questsForThisNPC = QuestSystem.GetActiveQuests(npc).FirstOrDefault(x => x.GetVariable<Character>("Quest Giver") == npc);
            if (questsForThisNPC == null)
            {
                return false;
            }

            if (questsForThisNPC.title == "Mabren's Tower")
            {
                return false;
            }

            return true;
        }
        public override bool IsValidForDialogueLine(string topic)
        {
            var npc = Game.Instance.CurrentNPC;

            // Expects the same quest that IsTopicValid found, since the lookup is identical.
            var questsForThisNPC = QuestSystem.GetActiveQuests(npc).FirstOrDefault(x => x.GetVariable<Character>("Quest Giver") == npc);

            var questAge = Game.Instance.Now - questsForThisNPC.started;

            if (topic.Equals("QuestNew", System.StringComparison.OrdinalIgnoreCase))
            {
                // Each band has only an upper bound: with thresholds 3, 7 and 14, a quest that is
                // 1 day old passes QuestNew, QuestMedium and QuestOld, and QuestVeryOld passes at
                // any age.
                return questAge.InDays < ageMediumThresholdDays;
            }
            else if (topic.Equals("QuestMedium", System.StringComparison.OrdinalIgnoreCase))
            {
                return questAge.InDays < ageOldThresholdDays;
            }
            else if (topic.Equals("QuestOld", System.StringComparison.OrdinalIgnoreCase))
            {
                return questAge.InDays < ageVeryOldThresholdDays;
            }
            else if (topic.Equals("QuestVeryOld", System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // An unknown topic is logged and is still treated as valid.
            DLogger.Error("TopicTrackerQuest tried to evaluate an unknown topic " + topic);

            return true;
        }
        public override void LoadDesignData()
        {
            var testTracker = JsonUtility.FromJson<TopicTrackerQuest>(ResourceLoader.GetFileContents("Data/DynamicDialogue/QuestTracker"));

            ageMediumThresholdDays = testTracker.ageMediumThresholdDays;
            ageOldThresholdDays = testTracker.ageOldThresholdDays;
            ageVeryOldThresholdDays = testTracker.ageVeryOldThresholdDays;
        }
    }

}
