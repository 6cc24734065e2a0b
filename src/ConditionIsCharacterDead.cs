/*
 * Met when the Character held in the named quest variable is not alive.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionIsCharacterDead : QuestCondition
    {
        public string characterVariable;

        public ConditionIsCharacterDead(string characterVariable)
        {
            this.characterVariable = characterVariable;
        }

        public override bool IsMet(object self, Quest quest)
        {
            Character character = quest.GetVariable<Character>(characterVariable);
            // A missing character is logged and counts as not met, so an absent character is never
            // treated as dead.
            if (character == null)
            {
                Defiance.DLogger.Error(935, "Could not find character variable " + characterVariable + " in ConditionIsCharacterDead", Defiance.ProcessTag.NPC);
                return false;
            }
            return !character.IsAlive;
        }
    }
}
