/*
 * Compliments an NPC once a day, and the reply depends on the NPC's education level and mood.
 * Relationship, wellbeing and mood all rise, and the NPC is set to a happy emotion.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;

namespace Archmage
{
	public class VerbCompliment : VerbAction
	{
		public VerbCompliment() : base()
		{
			prompt = "Compliment";
            // Same gain table as Chat. Unlike Chat, this verb also raises wellbeing by 2 and can
            // only be used once a day.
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
            wellbeingEffect = 2;
			moodEffect = 1;
			repeatability = Repeatability.Daily;
			verb = Character.Verb.Compliment;
			duration = 1;
		}

		public override void Execute(Character character)
		{
			base.Execute(character);
			string text = Brain.GetResponse(character.brain.educationLevel, character.brain.mood, Brain.Stimulus.Compliment) + outOfTimeText;
			SystemConversation.SetPrimaryConversationText(text);
			character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Happy);
		}
	}
}
