/*
 * Insults the NPC. Every relationship state loses 100 and mood drops by 2. The NPC answers
 * according to its education and mood, its time for the player is set to zero, and it shows
 * disgust.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class VerbInsult : VerbAction
	{
		public VerbInsult() : base()
		{
			prompt = "Insult";
			// Same flat −100 table as attacking a rival.
			relationshipGainEffects = new Dictionary<RelationshipState, Range>
			{
				{RelationshipState.Loathe, new Range(-100, -100)},
				{RelationshipState.Hate, new Range(-100, -100)},
				{RelationshipState.Despise, new Range(-100, -100)},
				{RelationshipState.Disapprove, new Range(-100, -100)},
				{RelationshipState.Ambivalent, new Range(-100, -100)},
				{RelationshipState.NoOpinion, new Range(-100, -100)},
				{RelationshipState.Acquaintance, new Range(-100, -100)},
				{RelationshipState.CasualFriend, new Range(-100, -100)},
				{RelationshipState.GoodFriend, new Range(-100, -100)},
				{RelationshipState.CloseFriend, new Range(-100, -100)},
				{RelationshipState.BestFriend, new Range(-100, -100)}
			};
			moodEffect = -2;
			verb = Character.Verb.Insult;
			duration = 1;
		}

		public override void Execute(Character character)
		{
			base.Execute(character);
			SystemConversation.SetPrimaryConversationText(Brain.GetResponse(character.brain.educationLevel, character.brain.mood, Brain.Stimulus.Insult) + outOfTimeText);
			// Sets the NPC's time for the player to zero, the same step an attack takes.
			character.Set(Facts.timeForPlayer, 0);
			character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Disgust);
		}
	}
}
