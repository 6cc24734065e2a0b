/*
 * Lets the player pick a person of interest and builds the NPC's answer about where that person
 * is. SubMenu lists the candidates, and ProcessInternal reads the choice back from tmpPayload. Its
 * checks run in order and later matches overwrite earlier answers, so being the speaker beats
 * standing in the same place, which beats a friend's knowledge of the current location, which
 * beats a last-seen memory.
 */
using Defiance;
using System.Linq;

namespace Archmage
{
	public class InteractionHaveYouSeen : InteractionNPC
	{
		public InteractionHaveYouSeen()
		{
			menuToAppearIn.Add("REQUEST");		    //A list of scene names  where this interaction can occur.
			title = "Have you seen...";             //External name/label of this interaction
			description = "Ask if they have seen or know where a person is."; //Full description of the activity for interaction tool tip
			command = "TALK_HAVEYOUSEEN";          //Internal action name
			completionCommand = "TALK";        //scene to return back to after processing the interaction
			relationshipMin = Relationship.AmbivalentMin();             //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			duration = 1;    //number of hours it takes to perform this interaction.
			submenu = true;
			menuMethod = SubMenu;
			verb = MemoryType.AskHaveYouSeen;
		}

		protected override bool SpecialRequirementsMet(Character npc)
		{
			return (Game.Instance.PersonsOfInterest().Count > 0);
		}

		public override void SubMenu(object payload)
		{
			Menu.SetSubMenu(SubMenu);
			SystemConversation.SetPrimaryConversationText(utility.Choose("Who you looking for?"), true);
			// Distinct keeps a character listed once even if PersonsOfInterest returns it several
			// times.
			foreach (Character c in Game.Instance.PersonsOfInterest().Distinct())
			{
				Menu.SubMenuAdd(c.FullName, "", subcommandExecute, submenuMethod, true, c);
			}
		}

		protected override void ProcessInternal()
		{
			Character lookingFor = tmpPayload as Character;

			Memory lastSeen = tmpNpc.brain.GetLastSeen(lookingFor);
			string response = "";
			if (lastSeen != null)
			{
				response = $"{utility.Choose("Sure", "Yes", "Oh yes", "As far as I remember")}, I last saw them {TimeUIText.GetAgeInLargestTimeUnit(Game.Instance.Now - lastSeen.date, true, true, false)} at {lastSeen.location.name}.";
			}

			// Only an NPC who is at least a casual friend of the person gives the live location,
			// replacing any last-seen answer.
			if (tmpNpc.Knows(lookingFor) && tmpNpc.relationships.ContainsKey(lookingFor) && tmpNpc.relationships[lookingFor].IsCasualFriend())
			{
				// If the location has no name this falls back to a phrase; being at home then
				// replaces the at-work text.
				string location = lookingFor.currentLocation.name ?? "out and about.";
				if (lookingFor.IsAtWork()) location = "at work in the " + location;
				if (lookingFor.IsAtHome()) location = "at home";

				response = $"{lookingFor.Pronoun.Capitalize()} is {location}.";
			}

			// The hometown hint is used only when no earlier check produced an answer.
			if (response == "" && lookingFor.Hometown == tmpNpc.Hometown)
			{
				string attempt = "Have you tried their home?";
				if (lookingFor.Has<Job>(Facts.job).AndNot(null).ThenGet(out Job job)) attempt = "  They work at " + job.workplace.name;
				response = attempt;
			}

			if (lookingFor.currentLocation == tmpNpc.currentLocation)
			{
				response = utility.Choose("Are you blind? {0}'s right here.", "Uh. {0}'s right here.", "Did you even look, {0}'s right here.", "Sure, {0}'s right over there.", "Yes, {0}'s standing right there.");
				response = string.Format(response, lookingFor.Pronoun.Capitalize());
			}

			if (tmpNpc == lookingFor) response = utility.Choose("Right here, in the flesh.", "I'm right here!", "Very funny.", "You are kidding, right?");

			// When nothing matched, a d10 roll of 5 or more appends a remark that the person is
			// not local.
			if (response == "")
			{
				response = utility.Choose("I don't know them.", "Never heard of them.");
				if (utility.d10() >= 5) response += utility.Choose("  They aren't from around here.", "  They must not be from around here.");
			}

			SystemConversation.SetPrimaryConversationText(response, true);
		}
	}
}
