/*
 * Binds the stored custom encounter to the running quest, overwriting any earlier quest, then
 * starts it.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectEncounter : QuestEffect
	{
		public EncounterCustom encounter;

		public QuestEffectEncounter(EncounterCustom encounter) : base()
		{
			this.encounter = encounter;
		}

		public override void Execute(Quest quest)
		{
			encounter.quest = quest;
			Game.Instance.RunEncounter(encounter);
		}
	}
}
