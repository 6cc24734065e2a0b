/*
 * A reaction asking for more about a calendar event. Init takes the event from the reaction it
 * answers when that is one of four event reaction types, and otherwise from an event the speaker
 * knows. It then exposes the event as the calendarEvent topic, so GetDescription can name it.
 */
namespace Archmage
{
public class ReactionAskEventDetail : Reaction
{
	public CalendarEvent calendarEvent;

	public override string GetDescription()
	{

		return GetParsedDialogue($"Tell me more about [topic.calendarEvent.name]");
	}

	public override string GetDescriptionGroup()
	{
		return $"Ask Event Details";
	}

	public override void Init()
	{
		base.Init();
		// The ?? chain tries the types in order and stops at the first non-null event. If
		// reactionTo is null or of another type, every cast yields null.
		calendarEvent = (reactionTo as ReactionTellEventKnow)?.calendarEvent ?? (reactionTo as ReactionAskEventKnow)?.calendarEvent ?? (reactionTo as ReactionTellEventOpinion)?.calendarEvent ?? (reactionTo as ReactionAskEventOpinion)?.calendarEvent;

		if (calendarEvent == null)
		{
			calendarEvent = character.GetEventKnown();
		}

		tagsTopic.Add("calendarEvent", payload => calendarEvent);
	}

	#region Serialization

	public class DataRow: Reaction.ReactionDataRow
	{
		public DataRow()
		{
			id = GameSaveSystem.GetNextId();
			rowType = typeof( DataRow ).ToString();
		}

		public override Defiance.SaveSystem.ISaveable Extract()
		{
			var obj = new Archmage.ReactionAskEventDetail();
			SetBaseReaction( obj );
			return obj;
		}
	}
	public override ulong CreateDataRow()
	{
		if ( GameSaveSystem.visitedObjects.ContainsKey( this ) )
		{
			return GameSaveSystem.visitedObjects[this];
		}

		DataRow row = new DataRow();
		GameSaveSystem.SaveRow( row, this );
		row.SetBaseReactionRow( this );

		return row.id;
	}
	#endregion
}
}
