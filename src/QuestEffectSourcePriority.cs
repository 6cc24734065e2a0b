/*
 * Adds a signed amount to the priority of the quest's source when that source is a
 * QuestSourceSpecific. A null quest, a null source or any other source type is ignored.
 */
namespace Archmage
{
    public class QuestEffectSourcePriority : QuestEffect
    {
        public int effect;


        public QuestEffectSourcePriority(int effect)
        {
            this.effect = effect;
        }

        public override void Execute(Quest quest)
        {
            if (quest == null || quest.source == null || !(quest.source is QuestSourceSpecific source))
                return;
            source.priority += effect;
        }
    }
}
