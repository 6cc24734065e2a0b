using Defiance;

namespace Archmage
{
	/// <summary>
	/// Offered only when the NPC's wellbeing is Troubled or lower, or the NPC is Grieving. The
	/// listener gains much more wellbeing than the speaker.
	/// </summary>
	public class InteractionCheerUp : InteractionNPC
	{
		public InteractionCheerUp()
		{
			menuToAppearIn.Add("TALK");		    //A list of scene names  where this interaction can occur.
			title = "Cheer Up";                 //External name/label of this interaction
			description = "When someone is feeling down, bring some comfort and solace."; //Full description of the activity for interaction tool tip
			command = "TALK_CHEERUP";         //Internal action name
			completionCommand = "TALK";        //scene to return back to after processing the interaction
			relationshipMin = Relationship.CasualFriendMin();             //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			successRelationship = 50;
			failRelationshipMax = -20;
			wellbeingGainListener = 10;
			wellbeingGainSpeaker = 2;
			repeatCheck = true;       //If enabled, only allow an interaction to be repeated within a given time peroid
			repeatOnceADay = true;    //Max of once per day.
			duration = 1;     //number of hours it takes to perform this interaction.
			verb = MemoryType.CheerUp;
		}

		protected override bool SpecialRequirementsMet(Character npc)
		{
			if (npc == null) return false;
		
			// The comparison with <= depends on the enum ordering, where lower means worse
			// wellbeing.
			if (npc.GetWellbeingStatus() <= Wellbeing.Unhappy || npc.IsBuffActive(BuffType.Grieving) == true) return true;
			
			return false;
		}

		public override string RepeatFail(Scene s, Character npc)
		{
			return utility.Choose("Thank you, you've been enough help today.", "Thanks, I'll be ok.", "Thanks, I just need some time to think and process.");
		}

		public override string SuccessResponse()
		{
			return utility.Choose("Thank you for being there.", "I didn't realize how much I needed to talk with someone.", "Thank you, I needed that.", "Thank you, you are a good person.");
		}

	}

}
