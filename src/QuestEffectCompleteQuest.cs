/*
 * Completes the given quest through the quest system.
 */
namespace Archmage
{
	public class QuestEffectCompleteQuest : QuestEffect
	{
		public override void Execute(Quest quest)
		{
			QuestSystem.Instance.CompleteQuest(quest);
		}


	}

}
