/*
 * Gives gold as a gift. Execute opens a slider over the player's gold, and when it closes the
 * amount goes through AcceptGift. The gold is only spent if the NPC accepts.
 */
using System;
using Archmage;
using Defiance;

namespace Archmage
{
	public class VerbGiveGold : VerbGift
	{
		public VerbGiveGold() : base()
		{
			prompt = "Give Gold";
			wellbeingEffect = 5;
			moodEffect = 2;
			repeatability = Repeatability.Daily;
		}

		public override void Execute(Character character)
		{
			// This runs VerbGift.Execute, which stores the target that AcceptGift uses later.
			base.Execute(character);
			
			Messenger<string, float, Action<float>>.Broadcast(Events.StartSliderTransfer, "Gold", Game.Instance.player.inventory.Gold, TransferComplete);
			
			character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Happy);
		}

		private void TransferComplete(float ValueChange)
		{
			// On refusal nothing is spent.
			if(!AcceptGift( (int)ValueChange ) ) { return; }
			
			var recipient = new SpendItemGift {recipient = target};
			var detailedReason = new SpendDetails {reason = SpendReason.GiveGift, item = recipient};
			Game.Instance.SpendPockets((int)ValueChange, detailedReason, false, true);
		}
		
		private class SpendItemGift : SpendDetails.ISpendItem
		{
			public Character recipient;

			public string ToTrackingFriendlyString()
			{
				return recipient.NameEx;
			}
		}
	}
}
