/*
 * Abandons a quest by resetting its progress and recording its guid once in the abandoned list.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectAbandonQuest : QuestEffect
	{
		public override void Execute(Quest quest)
		{
			QuestSystem.Instance.ResetQuestProgress(quest.guid);
			QuestSystem.Instance.abandonedQuests.AddIfDistinct(quest.guid);
		}
	}

}
