using Defiance;

namespace Archmage
{
	/// <summary>
	/// This uses the same encounter as Chat with a 2x result modifier. It requires good friends and
	/// takes two hours.
	/// </summary>
	public class InteractionDeepConversation : InteractionNPC
	{
		private float resultModifier = 2.0f;

		public InteractionDeepConversation()
		{
			menuToAppearIn.Add("TALK");		    //A list of scene names  where this interaction can occur.
			title = "Deep Conversation";        //External name/label of this interaction
			description = "A deep conversation about a specific <style=skill>Interest</style>.\nInterests available are based on what you know and the flow of conversation."; //Full description of the activity for interaction tool tip
			command = "TALK_DEEPCONVERSATION"; //Internal action name
			completionCommand = "TALK";        //scene to return back to after processing the interaction
			relationshipMin = Relationship.GoodFriendMin();             //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			duration = 2;	//number of hours it takes to perform this interaction.
			canFail = true;
			failureRelationshipVaries = true;	//if true -X to -Y  otherwise -Y flat.  MakeFlat can be used toggle between the two
			// The failure range therefore becomes -10 to -40.
			failRelationshipMin = (int)(-5 * resultModifier);
			failRelationshipMax = (int)(-20 * resultModifier);
			successRelationshipVaries = true;	//if true -X to -Y  otherwise -Y flat.  MakeFlat can be used toggle between the two
			verb = MemoryType.ConversationTopic;
		}

		protected override void ProcessInternal()
		{
			Game.Instance.RunEncounter(new EncounterConversation(tmpNpc, resultModifier));
			SystemConversation.SetPrimaryConversationText("", true);
		}


	}

}
