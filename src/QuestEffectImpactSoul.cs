/*
 * Applies a soul effect amount to one ethic on the player's soul; the quest itself is not
 * consulted.
 */
namespace Archmage
{
	public class QuestEffectImpactSoul : QuestEffect
	{
		public Ethic ethic;
		public SoulEffect amount;

		public QuestEffectImpactSoul(Ethic ethic, SoulEffect amount) : base()
		{
			this.ethic = ethic;
			this.amount = amount;
		}

		public override void Execute(Quest quest)
		{
			Game.Instance.player.PlayerSoul.Affect(ethic, amount);
		}
	}
}
