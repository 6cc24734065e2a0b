/*
 * Sends the player a letter from an NPC held in a quest variable. The letter is headed with the
 * NPC's first name and dated with the current game time.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectSendLetter : QuestEffect
    {
        public string npcVariable;
        public string message = "";


        public QuestEffectSendLetter(string npcVariable, string message)
        {
            this.npcVariable = npcVariable;
            this.message = message;
        }

        public override void Execute(Quest quest)
        {
            Character npc = quest.GetVariable<Character>(npcVariable);
            // No letter is sent when the NPC is null or the message fails the IsContent check.
            if (npc != null && message.IsContent())
            {
                NPCLetterData letter = new NPCLetterData(npc, $"From {npc.FirstName}", message, Game.Instance.Now);
                Game.Instance.letterManager.SendLetterToPlayer(letter);
            }
        }
    }
}
