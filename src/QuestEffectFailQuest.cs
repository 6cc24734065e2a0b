/*
 * Fails the given quest through the quest system.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectFailQuest : QuestEffect
	{

		public override void Execute(Quest quest)
		{
			QuestSystem.Instance.FailQuest(quest);
		}


	}

}
