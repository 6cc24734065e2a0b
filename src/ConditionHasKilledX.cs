/*
 * Met when every kill tracker among the quest variables is finished, including when there are
 * none.
 */
using System.Linq;
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionHasKilledX : QuestCondition
    {
        public override bool IsMet(object self, Quest quest)
        {
            return quest.variables.Values.OfType<QuestKillTracker>().All(x => x.IsFinished());
        }
    }
}
