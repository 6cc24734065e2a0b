/*
 * Met when the game's current NPC is the Character held in the named quest variable.
 */
using Archmage.Bard.Shared;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionIsTalkingToNPC : QuestCondition
    {
        public string npcVariable;

        public ConditionIsTalkingToNPC (string npcVariable)
        {
            this.npcVariable = npcVariable;
        }

        public override bool IsMet (object self, Quest quest)
        {
            Character character = quest.GetVariable<Character>(npcVariable);
            // The null test stops a missing variable from matching when no NPC is current.
            return ((Game.Instance.CurrentNPC == character) && (character != null));
        }
    }
}
