/*
 * Logs and adds gold to the player: 5000 unless goldAmount is changed after construction.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectGetGold : QuestEffect
	{
		public int goldAmount = 5000;

		public override void Execute(Quest quest)
		{
			DLogger.Log("Executing quest effect GetGold", ProcessTag.EncounterBard);
			Game.Instance.player.inventory.AddGold(goldAmount);
		}
	}
}
