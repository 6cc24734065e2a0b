/*
 * Declares a talk option for asking a best friend about key information, limited to once per week
 * of game hours with a talk-time cost of 1. It is flagged not implemented, so the base menu lists
 * it disabled.
 */
using Lanbera.TextAnimator;
using UnityEngine;

namespace Archmage
{
    using Defiance;

    public class InteractionKeyRumor : InteractionNPC
    {
        public InteractionKeyRumor()
        {
            menuToAppearIn.Add("TALK");
            title = "Key Rumor";
            description = "Ask about any valuable information this person may have.";
            command = "TALK_KEYRUMOR";
            completionCommand = "TALK";
            relationshipMin = Relationship.BestFriendMin();
            relationshipMax = 100000;
            successRelationship = 0;
            repeatCheck = true;
            repeatEvery = WorldDate.hoursPerWeek;
            duration = 1;
            successOther = "Hear a key piece of information about a person's thoughts, plans, or knowledge.";
            verb = MemoryType.KeyRumor;
            notImplemented = true;
        }
    }
}
