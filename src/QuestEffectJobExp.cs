/*
 * Adjusts the job skill level of a character stored in a quest variable, skipping characters
 * without a job.
 */
namespace Archmage
{
	public class QuestEffectJobExp : QuestEffect
	{
		public string npcValue;
		public int amount;

		public QuestEffectJobExp(string npcValue, int amount) : base()
		{
			this.npcValue = npcValue;
			this.amount = amount;
		}

		public override void Execute(Quest quest)
		{
			var character = quest.GetVariable<Character>(npcValue);

			if (character.Has(Facts.job))
			{
				character.Job.AdjustSkillLevel(amount);
			}
		}
	}

}
