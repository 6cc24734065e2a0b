/*
 * Holds per-conversation state: the hints asked so far, a cached quest, and whether a quest was
 * spawned.
 */
using System.Collections.Generic;

namespace Archmage
{
    public class ConversationSession
    {
        public List<QuestHint> hintsAsked = new List<QuestHint>();
        public Quest cachedQuest;
        public bool spawnedQuestThisConversation;
    }
}
