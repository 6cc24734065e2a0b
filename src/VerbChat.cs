/*
 * A chat verb that can be used any number of times. It shows a reply picked from the NPC's
 * education level and mood, and sets a neutral emotion.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;

namespace Archmage
{
	public class VerbChat : VerbAction
	{
		public VerbChat() : base()
		{
			prompt = "Chat";
			repeatability = Repeatability.NoLimit;
			verb = Character.Verb.Chat;
			duration = 1;
		    // Gains grow with friendship up to CloseFriend (12–15). BestFriend falls back to
		    // GoodFriend's 9–11, and every state below Acquaintance gets 1–2.
		    relationshipGainEffects = new Dictionary<RelationshipState, Range>
		    {
		        {RelationshipState.Loathe, new Range(1, 2)},
		        {RelationshipState.Hate, new Range(1, 2)},
		        {RelationshipState.Despise, new Range(1, 2)},
		        {RelationshipState.Disapprove, new Range(1, 2)},
		        {RelationshipState.Ambivalent, new Range(1, 2)},
		        {RelationshipState.NoOpinion, new Range(1, 2)},
		        {RelationshipState.Acquaintance, new Range(3, 5)},
		        {RelationshipState.CasualFriend, new Range(6, 8)},
		        {RelationshipState.GoodFriend, new Range(9, 11)},
		        {RelationshipState.CloseFriend, new Range(12, 15)},
		        {RelationshipState.BestFriend, new Range(9, 11)}
		    };
		}

		public override void Execute(Character character)
		{
			base.Execute(character);
			SystemConversation.SetPrimaryConversationText(
				Brain.GetResponse(character.brain.educationLevel, character.brain.mood, Brain.Stimulus.Chat) + outOfTimeText);
			character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Neutral);
		}
	}
}
