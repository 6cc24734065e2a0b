/*
 * Gives an item as a gift. The trade screen is opened between the current NPC and the player in
 * gift mode, and AcceptGift is passed as the callback that judges the transfer.
 */
using Archmage;
using Defiance;

namespace Archmage
{
	public class VerbGiveItem : VerbGift
	{
		public VerbGiveItem() : base()
		{
			prompt = "Give Item";
			wellbeingEffect = 5;
			moodEffect = 2;
			repeatability = Repeatability.Daily;
		}
		
		public override void Execute(Character character)
		{
			base.Execute(character);
			
			// The inventories come from Game.Instance.CurrentNPC, not from the character argument.
			TradeInfoData tradeInfoData = new TradeInfoData(Game.Instance.CurrentNPC.inventory, Game.Instance.CurrentNPC, 
				Game.Instance.player.inventory, Game.Instance.player, TradeInfoData.TradeType.Gift, AcceptGift);
			Messenger<TradeInfoData>.Broadcast(Events.ShowTradeManager, tradeInfoData);
			
			character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Happy);
		}
	}
}
