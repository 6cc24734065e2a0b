using Defiance;

namespace Archmage
{
	/// <summary>
	/// The conversation result comes from EncounterConversation. Failure costs between -5 and -20
	/// relationship.
	/// </summary>
	public class InteractionChat : InteractionNPC
	{
		public InteractionChat()
		{
			menuToAppearIn.Add("TALK");		    //A list of scene names  where this interaction can occur.
			title = "Chat";						//External name/label of this interaction
			description = "A short conversation about a specific <style=skill>Interest</style>.\nInterests available are based on what you know and the flow of conversation."; //Full description of the activity for interaction tool tip
			command = "TALK_CONVERSATION";      //Internal action name
			completionCommand = "TALK";        //scene to return back to after processing the interaction
			relationshipMin = Relationship.IndifferentMin();             //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			duration = 1;	//number of hours it takes to perform this interaction.
			canFail = true;
			failureRelationshipVaries = true;
			failRelationshipMin = -5;
			failRelationshipMax = -20;
			successRelationshipVaries = true;
			verb = MemoryType.ConversationTopic;
		}

		protected override void ProcessInternal()
		{
			Game.Instance.RunEncounter(new EncounterConversation(tmpNpc, 1f));
			// The text is cleared so the encounter can supply its own dialogue.
			SystemConversation.SetPrimaryConversationText("", true);
		}


	}

}
