/*
 * Changes an NPC's relationship with the player by a fixed amount. The NPC comes from a quest
 * variable or, when that is null, from the game's current NPC.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectRelationship : QuestEffect
    {
        public string variableName;
        public int amount;


        public QuestEffectRelationship(string variableName, int amount)
        {
            this.variableName = variableName;
            this.amount = amount;
        }

        public override void Execute(Quest quest)
        {
            Character npc = quest.GetVariable<Character>(variableName);
            if (npc == null)
                npc = Game.Instance.CurrentNPC;

            npc.UpdateRelationship(Game.Instance.player, amount);
            // The conversation window's relationship display is refreshed only when this NPC is
            // the primary character of the current conversation.
            if (SystemConversation.Instance.GetCharacterPrimary() == npc)
                WindowConversation.UpdateRelationshipUI(npc.RelationshipWithPlayer(), npc);
        }
    }
}
