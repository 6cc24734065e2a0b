/*
 * Records a teacher choice. The player meets the character held in a quest variable, then the
 * player's brain stores a CCTeacher memory that points to that character.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectSelectTeacher : QuestEffect
    {
        string variableName;



        public QuestEffectSelectTeacher(string variableName)
        {
            this.variableName = variableName;
        }

        public override void Execute(Quest quest)
        {
            Character player = Game.Instance.player;
            Character teacher = quest.GetVariable<Character>(variableName);
            player.Meet(teacher);

            player.brain.Remember(MemoryType.CCTeacher, player, "Took lessons from this teacher.", teacher);
        }
    }
}
