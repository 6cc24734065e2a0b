/*
 * Removes a fixed gold amount from the player's inventory when run.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectLoseGold : QuestEffect
	{

		public int amount;

		public QuestEffectLoseGold(int gold)
		{
			amount = gold;
		}

		public override void Execute(Quest quest)
		{
			Game.Instance.player.inventory.RemoveGold(amount);
		}
	}
}
