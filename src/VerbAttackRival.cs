/*
 * Lets the player attack a rival NPC after a confirm dialog. Confirming applies the relationship
 * and mood penalties, ends the NPC's time for the player, picks the encounter difficulty from the
 * rival's base legacy score, leaves to the parent location and starts the fight.
 */
using System;
using System.Collections.Generic;
using Archmage.Legacy;
using Defiance;

namespace Archmage
{
	public class VerbAttackRival : VerbAction
	{
		/// <summary>
		/// The score must be below these values: under 1000 gives easy, under 5000 gives medium,
		/// and anything higher gives hard.
		/// </summary>
		private readonly int easyCombatMaxLegacy = 1000;
		private readonly int mediumCombatMaxLegacy = 5000;
		
		public VerbAttackRival() : base()
		{
			prompt = "Attack";
			// Every relationship state loses a flat 100.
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
			verb = Character.Verb.Attack;
			duration = 0;
			rivalOnly = true;
		    repeatability = Repeatability.NoLimit;
		    
		    minRelationshipState = RelationshipState.Any;
		    maxRelationshipState = RelationshipState.Any;
			// Execute only opens the dialog. The stat changes are left to ConfirmCombat.
			waitingForConfirmation = true;
		}

		public override void Execute(Character character)
		{
			base.Execute(character);
			
			var confirmDialogData = new WindowConfirmDialogData
			{
				title = "Attack Rival Confirmation", 
				description = "You are about to attack this person, are you sure?"
			};
			var confirmDialog = WindowConfirmDialog.Create(confirmDialogData);
			// Player options stay locked until the dialog is confirmed or cancelled.
			WindowConversation.instance.allowInteractingWithPlayerOptions = false;
			confirmDialog.OnConfirm += () =>
			{
				WindowConversation.instance.allowInteractingWithPlayerOptions = true;
				ConfirmCombat(character);
			};
			// Cancelling only unlocks the player options, and no stats change.
			confirmDialog.OnCancel += () => WindowConversation.instance.allowInteractingWithPlayerOptions = true;
		}

		public void ConfirmCombat(Character character)
		{
			// The flag is cleared only around UpdateNPCStats and set again afterwards, so it stays
			// true for the next Execute.
			waitingForConfirmation = false;
			UpdateNPCStats(character);
			waitingForConfirmation = true;
			
			character.Set(Facts.timeForPlayer, 0);
			
			character.Personality.emotionalState.SetTemporaryEmotionState(Bard.Shared.Emotion.Disgust);
			
			var familyGuid = character.GetRivalFamilyGuid();
			string encounterType;
			string terrain = "terrain_town";
			
			var legacyScore = Legacy.RivalLegacyManager.GetLegacyManagerForCharacter(character)
				.scores[LegacyScoreType.BaseLegacy];
			// A score of 1000 is not below easyCombatMaxLegacy, so it gives medium. A score of
			// 5000 gives hard.
			if (legacyScore < easyCombatMaxLegacy)
				encounterType = "easy";
			else if (legacyScore < mediumCombatMaxLegacy)
				encounterType = "medium";
			else
				encounterType = "hard";
			
			Game.Instance.TravelToParentLocation();
			// The result of AttackRival is not awaited. Exceptions from it are logged through
			// DLogMultithreadedExceptions.
			Game.Instance.AttackRival(familyGuid, encounterType, terrain, character).DLogMultithreadedExceptions();
		}
	}
}
