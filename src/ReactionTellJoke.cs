/*
 * Runs a joke-telling attempt against a target. A prep step picks one known joke into a field
 * shared by the prep action, the topic tag and Complete. OnDo hands Complete to a skill-check card
 * for the player, or calls it with a d20 roll for anyone else, and Complete applies the outcome;
 * the joke is not kept in the save row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellJoke : Reaction
	{
		public TestResult result;
		public Joke joke;

		public override string GetDescription()
		{
			// The count is the number of known jokes, e.g. three gives "Tell a Joke (3)".
			return string.Format( "Tell a Joke ({0})", character.KnownJokes.Count );
		}

		public override string GetDescriptionGroup()
		{
			return "Tell a Joke";
		}

		public override void Init()
		{
			base.Init();
			tagsTopic.Add( "joke", ( payload ) =>
			{
				return joke;
			} );
		}

		public override Dictionary<string, Action> GetPrepStep(int id)
		{
			switch ( id )
			{
				case 0:
					return GetJokesAsActionList();
			}
			return null;
		}

		private Dictionary<string, Action> GetJokesAsActionList()
		{
			var list = new Dictionary<string, Action>();
			// Each iteration captures its own knownJoke, so every action picks a different joke;
			// two jokes with the same name would make Add throw, since the label is the key.
			foreach ( var knownJoke in character.KnownJokes )
			{
				list.Add( string.Format( "Tell joke about {0}", knownJoke.name ), () =>
				{
					joke = knownJoke;
				} );
			}
			return list;
		}

		public override void OnDo()
		{
			base.OnDo();

			if ( character == Game.Instance.player )
			{
				EventCardManager.CardSkillCheck( Stat.Perform, GetDifficulty(), Complete );
			}
			else
			{
				Complete( Defiance.utility.d20() );
			}
		}

		/// <summary>
		/// joke must have been chosen through prep step 0 before OnDo, or this dereferences null.
		/// </summary>
		private int GetDifficulty()
		{
			return joke.skillRequired;
		}

		private int CalculateModifier()
		{
			return (int)( target.relationships[character].strength / 20f );
		}

		private void Complete( int roll )
		{
			var skillTestResult = character.SkillCheck( Stat.Perform, GetDifficulty(), 0, roll );

			var wellbeingImpact = 0;
			var relationshipImpact = 0;
			result = skillTestResult.testResult;
			// A joke the target has heard before scores at best Fail, but a critical fail stays
			// critical.
			if ( target.HeardThisJokeBefore( joke ) && result != TestResult.FailCritical ) result = TestResult.Fail;
			target.HearJoke( joke, character, skillTestResult );
			// Example: SuccessCritical with funniness 4 gives +12 wellbeing and +4 relationship;
			// any unlisted result leaves both at 0.
			switch ( result )
			{
				case TestResult.FailCritical:
					wellbeingImpact = -30;
					relationshipImpact = -5;
					break;
				case TestResult.Fail:
					wellbeingImpact = -5;
					break;
				case TestResult.Success:
					wellbeingImpact = 5;
					relationshipImpact = 5;
					break;
				case TestResult.SuccessCritical:
					wellbeingImpact = joke.funniness * 3;
					relationshipImpact = joke.funniness;
					break;
			}
			// This tests the original check, not the downgraded result, so a repeated joke that
			// passed still triggers Interact and the laugh with the Fail values of -5 wellbeing
			// and 0 relationship.
			if ( skillTestResult.Success )
			{
				target.Interact( MemoryType.Joke, "Hear Joke", character, wellbeingImpact, true, relationshipImpact );
				MasterAudioObjectController.PlaySound( target.IsMale ? "LaughMale" : "LaughFemale" );
			}
			
			if ( character == Game.Instance.player )
			{
				EventCardManager.CardResult( "Tell Joke", Stat.Persuasion.ToString(), result.ToSpacedString(), skillTestResult );
			}
		}

		public override ulong CreateDataRow()
		{
			if ( GameSaveSystem.visitedObjects.ContainsKey( this ) )
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new DataRow();
			GameSaveSystem.SaveRow( row, this );
			row.SetBaseReactionRow( this );
			return row.id;
		}

		public class DataRow : ReactionDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof( ReactionTellJoke.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellJoke();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
