/*
 * Accepts a quest from the current NPC unless it is already active, clearing any abandoned mark
 * first and then setting its due date.
 */
namespace Archmage
{
	public class QuestEffectAcceptQuest : QuestEffect
	{
		public override void Execute(Quest quest)
		{
			if (QuestSystem.Instance.activeQuests.Contains(quest))
			{
				return;
			}


			if (QuestSystem.Instance.abandonedQuests.Contains(quest.guid))
			{
				QuestSystem.Instance.abandonedQuests.Remove(quest.guid);
			}

			QuestSystem.Instance.AcceptQuest(quest, Game.Instance.CurrentNPC);

			quest.SetDueDate();
		}


	}

}
