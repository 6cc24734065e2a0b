/*
 * Rolls one effect from a table with the shared random source and runs it; a null roll runs
 * nothing.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectBranching : QuestEffect
	{
		public Table<QuestEffect> availableEffects = new Table<QuestEffect>();

		public override void Execute(Quest quest)
		{
			availableEffects.Roll(utility.random)?.Execute(quest);
		}
	}
}
