/*
 * Base class for interactive encounters. EncounterRunner.Begin calls Setup and then StartMenu, and
 * subclasses build menus that change the shown text through UpdateText and SetImage. EndEncounter
 * zeroes the action points, restores the scene setup saved in oldGameState and closes the
 * encounter UI. The helper methods pick characters and towns near the player's current location to
 * fill roles in the story.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
	public abstract class Encounter
	{
		public List<EncounterChoice> choices = new List<EncounterChoice>();
		public string text;
		public string titleText;
		public List<Reward> reward;
		public bool earnedReward = false;
		public bool complete = false;
		public Character currentlySpeakingCharacter;
		public List<Character> cast;
		public bool isParchmentClean;
		public bool blackBackground = false;
		/// <summary>
		/// Set by EncounterRunner.Begin only when the game was not already inside an encounter;
		/// EndEncounter passes it back to UpdateSceneSetup.
		/// </summary>
		public SceneSetup oldGameState;

		[Obsolete] protected bool shouldFinishOnClose = true;
		
		public System.Action<object> finale;
		public object finalePayload;
		
		/// <summary>
		/// Returning false makes EncounterRunner.Begin stop before it logs the entry or changes the
		/// scene; overrides that don't call base lose the default title.
		/// </summary>
		public virtual bool Setup ()
		{
			if (titleText.IsEmpty())
				titleText = "Generic Title";
			return true;
		}
		
		public void SetupActionPointSystem (bool useActionPointSystem, bool hasNoActionPoints = false, Stat boostWithSkill = Stat.None)
		{
			if (useActionPointSystem)
			{
				StartRuningActionPointSystem(hasNoActionPoints, boostWithSkill);
			}
		}

		/// <summary>
		/// With hasNoActionPoints the budget stays zero, but the counter is still shown and
		/// inventories are still refreshed.
		/// </summary>
		private void StartRuningActionPointSystem (bool hasNoActionPoints, Stat skill)
		{
			int maxActionPoints = 0;
			if (!hasNoActionPoints)
			{
				maxActionPoints = Game.Instance.player.encounterMaxActionPoints;
				if (skill != Stat.None)
					maxActionPoints += (int)(Game.Instance.player.GetTotalStatValue(skill) / 10f);
			}


			Game.Instance.player.ActionPoints = maxActionPoints;
			Messenger<bool>.Broadcast(Events.ShowActionPoints, true);
			InventorySystemWindow.RefreshShowingInventories();
		}

		public void UpdateText (string text, bool dropInitial = false)
		{
			// The text is stored on the encounter, then the encounter UI is asked to redraw it.
			this.text = text;

			HUDController.Instance.encounterManagerUI.UpdateEncounterText();
		}

		public void SetImage (string image)
		{
			HUDController.Instance.encounterManagerUI.ShowImage(image);
		}

		protected virtual void ExecuteEncounterChoice (EncounterChoice choice)
		{
		}

		/// <summary>
		/// Joins rewards with ", " between entries, so three rewards give "A, B, C" and an empty
		/// list gives "".
		/// </summary>
		public string RewardToString ()
		{
			string s = "";
			int i = 0;
			foreach (var r in reward)
			{
				++i;
				if ( i > 1 )
					s += ", ";
				s += r.ToString();
			}
			return s;
		}
		
		/// <summary>
		/// Only non-null results from CastRole are kept, so the list can be shorter than roles;
		/// zero or negative roles gives an empty list.
		/// </summary>
		public List<Character> CastMultipleRoles (int roles, Town town, int minAge = 16, Gender gender = Gender.Any)
		{
			var output = new List<Character>();
			for ( int i = 0; i < roles; i++)
			{
				var instance = CastRole(town, minAge, gender);
				if ( instance != null )
					output.Add(instance);
			}
			return output;
		}

		public Character CastRole (Town town, int minAge = 16, Gender gender = Gender.Any)
		{
			Character character = null;
			// Any gender value other than Any, Male or Female leaves character null.
			if ( gender == Gender.Any)
				character = town.GetRandomPersonByAge(minAge);
			if ( gender == Gender.Male )
				character = town.GetRandomMan(minAge);
			if ( gender == Gender.Female )
				character = town.GetRandomWoman(minAge);
			return character;
		}

		public Character SourceSomeonefromNearby (int minAge = 16, int searchDistance = 24, bool unassignedJob = false)
		{
			Character source;
			var local = Game.Instance.world.GetTownsByTravelTimeDistance(Game.Instance.player.currentLocation, searchDistance);
			// The search widens only while nothing is found. Because i starts at 0, the first
			// retry repeats the starting distance: with the default 24 the radii tried are 24, 24,
			// 36, 48 and 60.
			for ( int i = 0; i < 4; i++)
			{
				if ( local.Count > 0)
					break;
				local = Game.Instance.world.GetTownsByTravelTimeDistance(Game.Instance.player.currentLocation, searchDistance + i*12);
			}

			if ( local.Count > 0 )
			{
				var townToTakeSomeoneFrom = utility.ChooseOne(local);
				if ( !unassignedJob)
					source = townToTakeSomeoneFrom.GetRandomPersonByAge(minAge);
				else
					source = townToTakeSomeoneFrom.GetRandomAdultUnassigned(minAge);
			}
			else
			{
				// If no town is reachable even at the widest radius, a generated NPC is returned,
				// so the result is not tied to any town.
				source = Character.GeneratePlaceholderNPC(utility.random);
			}
			return source;
		}

		public Town SourceTown (int searchDistance = 24)
		{
			var local = Game.Instance.world.GetTownsByTravelTimeDistance(Game.Instance.player.currentLocation, searchDistance);
			for ( int i = 0; i < 4; i++)
			{
				if ( local.Count > 0)
					break;
				local = Game.Instance.world.GetTownsByTravelTimeDistance(Game.Instance.player.currentLocation, searchDistance + i*12);
			}

			if ( local.Count > 0 )
				return utility.ChooseOne(local);
			// Fallback when nothing is nearby: a random town from the whole world.
			return utility.ChooseOne(Game.Instance.world.towns);
		}

		public void EndEncounter (object payload = null)
		{
			// The action point budget is cleared and the counter hidden before the scene setup is
			// restored and the UI closed.
			Game.Instance.player.ActionPoints = 0;
			Messenger<bool>.Broadcast(Events.ShowActionPoints, false);

			Player.Log("Player left encounter " + titleText + ".");
			Game.Instance.UpdateSceneSetup(oldGameState);
			HUDController.Instance.encounterManagerUI.EndEncounter();

			InventorySystemWindow.RefreshShowingInventories();

			// Ending the encounter titled "A Letter" also triggers the Start tutorial check.
			if ( titleText == "A Letter")
				Game.Instance.CheckTutorial(Tutorial.Start, false);
		}

		public virtual void StartMenu (object payload = null)
		{
		}

		public virtual string GetDebugInformation ()
		{
			return this.ToString();
		}
	}
}
