using Defiance;

namespace Archmage
{
	public class InteractionCalendar : InteractionNPC
	{
		public InteractionCalendar()
		{
			menuToAppearIn.Add("TALK");		    //A list of scene names  where this interaction can occur.
			title = "Tell me about yourself";   //External name/label of this interaction
			description = "Presents the recent history of the character in a timeline."; //Full description of the activity for interaction tool tip
			command = "TALK_CALENDAR";          //Internal action name
			completionCommand = "TALK";        //scene to return back to after processing the interaction
			relationshipMin = Relationship.DisapproveMin();             //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			duration = 1;    //number of hours it takes to perform this interaction.
		}

		protected override void ProcessInternal()
		{
			base.ProcessInternal();
			Calendar calendar = new Calendar();
			foreach (Memory m in tmpNpc.brain.GetMemoriesChronologically())
			{
				// Every memory is cast directly to CalendarEventPermanent, so a memory of any
				// other type throws here.
				calendar.Add((CalendarEventPermanent)m);
			}

			Messenger<Calendar>.Broadcast(Events.ShowCalendar, calendar);
		}

		public override string SuccessResponse()
		{
			return utility.Choose("Here is a little about me.", "I was born at a very young age...", "Sure.  Here is my full life history.");
		}
	}

}
