using Defiance;

namespace Archmage
{
	/// <summary>
	/// A simple friendship gesture, limited to once a day. Both sides gain a small amount of
	/// wellbeing.
	/// </summary>
	public class InteractionHug : InteractionNPC
	{
		public InteractionHug()
		{
			menuToAppearIn.Add("TALK");		    //A list of scene names  where this interaction can occur.
			title = "Hug";						//External name/label of this interaction
			description = "A friendly hug.";	//Full description of the activity for interaction tool tip
			command = "TALK_HUG";         //Internal action name
			completionCommand = "TALK";        //scene to return back to after processing the interaction
			relationshipMin = Relationship.CasualFriendMin();             //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			successRelationship = 50;
			wellbeingGainListener = 2;
			wellbeingGainSpeaker = 2;
			repeatCheck = true;       //If enabled, only allow an interaction to be repeated within a given time peroid
			repeatOnceADay = true;    //Max of once per day.
			duration = 1;     //number of hours it takes to perform this interaction.
			verb = MemoryType.Hug;
		}

		public override string RepeatFail(Scene s, Character npc)
		{
			return utility.Choose("You sure are clingy today.", "Once is nice.", "Yer a real hugger.", "One is nice, two is creeepy.");
		}

		public override string SuccessResponse()
		{
			return utility.Choose("Mmmmmm, thanks.", "You're a good friend.", "Thanks.");
		}
	}
}
