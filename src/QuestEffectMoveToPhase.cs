/*
 * Moves the quest into the phase named at construction, resolving that name through the quest's
 * own phase lookup on every run.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectMoveToPhase : QuestEffect
    {
        public string phaseName;


        public QuestEffectMoveToPhase(string phaseName)
        {
            this.phaseName = phaseName;
        }

        public override void Execute(Quest quest)
        {
            QuestPhase phase = quest.GetPhase(phaseName);
            quest.MoveToPhase(phase);
        }
    }
}
