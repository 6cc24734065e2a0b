/*
 * Abandons a quest by moving it to its phase named 'Abandon Quest' and recording its guid as
 * abandoned.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectAbandonQuestTower : QuestEffect
	{
		public override void Execute(Quest quest)
		{
			var phase = quest.GetPhase("Abandon Quest");
			quest.MoveToPhase(phase);
			QuestSystem.Instance.abandonedQuests.AddIfDistinct(quest.guid);
		}
	}

}
