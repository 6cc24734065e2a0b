/*
 * Flattery that can succeed or fail on a Persuasion check. The NPC sets the difficulty from a d20
 * plus Perception, and the event card supplies the player's roll. Success applies the normal
 * gains, while failure costs relationship. The soul effect, verb use and time are applied before
 * the check either way.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class VerbFlatter : VerbAction
	{
		/// <summary>
		/// Relationship change applied on a failed check in place of the gain table.
		/// </summary>
		public int relationshipFailEffect = -50;

		public VerbFlatter() : base()
		{
			prompt = "Flatter";
		    relationshipGainEffects = new Dictionary<RelationshipState, Range>
		    {
		        {RelationshipState.Loathe, new Range(3, 4)},
		        {RelationshipState.Hate, new Range(3, 4)},
		        {RelationshipState.Despise, new Range(3, 4)},
		        {RelationshipState.Disapprove, new Range(3, 4)},
		        {RelationshipState.Ambivalent, new Range(3, 4)},
		        {RelationshipState.NoOpinion, new Range(3, 4)},
		        {RelationshipState.Acquaintance, new Range(6, 10)},
		        {RelationshipState.CasualFriend, new Range(12, 16)},
		        {RelationshipState.GoodFriend, new Range(18, 22)},
		        {RelationshipState.CloseFriend, new Range(24, 30)},
		        {RelationshipState.BestFriend, new Range(18, 22)}
		    };
            moodEffect = 1;
			repeatability = Repeatability.Daily;
			verb = Character.Verb.Flatter;
            duration = 1;
		}

		public int ComputeDC(Character character)
		{
			// Difficulty is a d20 keyed to the current day plus the NPC's total Perception. A roll
			// of 9 with Perception 12 gives 21.
			var persCheck = character.verbActionsRNG.d20(Game.Instance.Now.PureDays) + (int)character.GetTotalStatValue(Stat.Perception);
			return persCheck;
		}

		/// <summary>
		/// The tooltip calls ComputeDC on its own, apart from the call Execute makes.
		/// </summary>
		public override string GetTooltip(Character character)
		{
			return "Persuasion: " + ComputeDC(character);
		}

		public override void Execute(Character character)
        {
            int difficulty = ComputeDC(character);
            // These run before the card is set up, so before the roll, which may come at once: time, verb use and the
            // soul effect are applied whether or not the check succeeds, and the prompts the answer offers know them.
            character.soul.Affect(Ethic.Deception, SoulEffect.MediumIncrease);
            character.VerbUsed(verb);
            SpendTime(character);
			EventCardManager.CardSkillCheck(Stat.Persuasion, difficulty, (int roll) => {

                // Relationship strength divided by 50 and truncated toward zero becomes the bonus,
                // so 120 gives 2 and −60 gives −1.
                int bonus = (int)(character.relationships[Game.Instance.player].strength / 50);
                SkillTestResult skillTestResult = Game.Instance.player.SkillCheck(Stat.Persuasion, difficulty, bonus, roll, false);
                string text = string.Empty;

                if (skillTestResult.Success)
                {
                    UpdateNPCStats(character);
                    text = Brain.GetResponse(character.brain.educationLevel, character.brain.mood, Brain.Stimulus.FlatterSuccess);
                    character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Happy);
                }
                else
                {
                    // On failure only the relationship changes, by relationshipFailEffect. Both
                    // other effects are 0.
                    UpdateNPCStats(character, relationshipFailEffect, 0, 0);
                    text = Brain.GetResponse(character.brain.educationLevel, character.brain.mood, Brain.Stimulus.FlatterFail);
                    character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Disgust);
                }
				// Both branches report the outcome, with its success flag, before the reply text
				// is set.
				OnVerbPerformed(character, verb, skillTestResult.Success);
                SystemConversation.SetPrimaryConversationText(text + outOfTimeText);

                EventCardManager.CardResult("Flatter", Stat.Persuasion.ToString(), skillTestResult.testResult.ToSpacedString(), skillTestResult);

            });

		}
	}
}
