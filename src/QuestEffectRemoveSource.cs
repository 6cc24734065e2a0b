/*
 * Removes the quest's source, doing nothing when the quest or its source is null.
 */
namespace Archmage
{
    public class QuestEffectRemoveSource : QuestEffect
    {
        public override void Execute(Quest quest)
        {
            if (quest == null || quest.source == null)
                return;
            quest.source.Remove();
        }
    }
}
