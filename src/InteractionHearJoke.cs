using Defiance;

namespace Archmage
{
	/// <summary>
	/// Offered only while the NPC has tellJokeNow set. It can be repeated once per game month.
	/// </summary>
	public class InteractionHearJoke : InteractionNPC
	{

		public InteractionHearJoke()
		{
			menuToAppearIn.Add("START");		    //A list of scene names  where this interaction can occur.
			title = "<style=yellow>Hear Joke</style>";                 //External name/label of this interaction
			description = "Listen to this person's joke."; //Full description of the activity for interaction tool tip
			command = "TALK_HEARJOKE";         //Internal action name
			completionCommand = "START";        //scene to return back to after processing the interaction
			relationshipMin = Relationship.AmbivalentMin();
			relationshipMax = 100000;
			successRelationship = 0;
			wellbeingGainSpeaker = 0;
			repeatCheck = true;       //If enabled, only allow an interaction to be repeated within a given time peroid
			repeatEvery = WorldDate.hoursPerMonth;
			duration = 1;     //number of hours it takes to perform this interaction.
			verb = MemoryType.HearJoke;
			successOther = "Hear a new Joke";
		}

		protected override bool SpecialRequirementsMet(Character npc)
		{
			if (npc == null) return false;

			return npc.tellJokeNow;
		}

		protected override void ProcessInternal()
		{
			// The joke is picked from KnownJokes, so this assumes the list is not empty.
			Joke joke = utility.ChooseOne(tmpNpc.KnownJokes);
			string response = Game.Instance.player.HearJoke(joke, tmpNpc, null);

			string laugh = utility.Choose($"{Game.Instance.CurrentNPC.FirstName} giggles as {Game.Instance.CurrentNPC.Pronoun} tries to start", $"{Game.Instance.CurrentNPC.Pronoun.Capitalize()} starts to speak, then turns aside, laughs, recovers, and begins", $"{Game.Instance.CurrentNPC.FirstName} launches right into it", $"{Game.Instance.CurrentNPC.Pronoun.Capitalize()} starts laughing, holds up a finger, recovers, then says");

			laugh += ",  ";
			// A d6 roll of 1 to 4 drops the lead-in, so it appears only one time in three.
			if (utility.d6() < 5) laugh = "";
			response = $"{Tag.Narrator(laugh)}\"{joke.telling}...\"" + response;

			SystemConversation.SetPrimaryConversationText(response, true);
		}


	}
}
