/*
 * Answers the player's question of what an NPC is doing here. It looks up the NPC's timeline
 * action at the current time, turns it into a reply, tags keywords against the player's location
 * and shows the result as the conversation text.
 */
using System;
using Archmage.TimelineSystem;
using Defiance;

namespace Archmage
{
	public class VerbAskWhyHere : VerbAction
	{
		public VerbAskWhyHere() : base()
		{
		    prompt = "What are you doing here?";
		    repeatability = Repeatability.NoLimit;
			verb = Character.Verb.ReasonHere;
			duration = 1;
		}

		public override void Execute(Character character)
		{
		    base.Execute(character);

		    // Error 902 is only logged. The reply is still built from the timeline.
		    if (character.GetCurrentLocationOverride() != null)
		    {
		        DLogger.Error(902,
		            "No response is available for a location override. Might get odd response.");
		    }
		    var action = Timelines.GetNodeAt(character, Game.Instance.Now).Action;
		    string text = Brain.GetResponse(action, character, Game.Instance.Now) + outOfTimeText;
		    text = TextGen.Instance.ReplaceAndTagKeywords(text, "", character,
		        Game.Instance.player.currentLocation);
		    SystemConversation.SetPrimaryConversationText(text);
		}

	}
}
