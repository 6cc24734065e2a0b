/*
 * Adjusts one player stat by a fixed amount when run.
 */
namespace Archmage
{
	public class QuestEffectLearnStat : QuestEffect
	{
		public Stat stat;
		public int amount;

		public QuestEffectLearnStat(Stat stat, int amount) : base()
		{
			this.stat = stat;
			this.amount = amount;
		}

		public override void Execute(Quest quest)
		{
			Game.Instance.player.AdjustStat(stat, amount);
		}
	}
}
