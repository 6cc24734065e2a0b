/*
 * Met when the Character held in the named quest variable is alive.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionIsCharacterAlive : QuestCondition
    {
        public string characterVariable;

        public ConditionIsCharacterAlive(string characterVariable)
        {
            this.characterVariable = characterVariable;
        }

        public override bool IsMet(object self, Quest quest)
        {
            Character character = quest.GetVariable<Character>(characterVariable);
            // A missing character logs an error and fails, so both this and the dead check report
            // false rather than either passing.
            if (character == null)
            {
                Defiance.DLogger.Error(934, "Could not find character variable " + characterVariable + " in ConditionIsCharacterAlive", Defiance.ProcessTag.NPC);
                return false;
            }
            return character.IsAlive;
        }
    }
}
