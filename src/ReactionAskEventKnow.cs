/*
 * A reaction asking whether the listener has heard of an event the speaker knows. Init picks the
 * event and registers it as the calendarEvent topic that GetDescription reads.
 */
namespace Archmage
{
public class ReactionAskEventKnow : Reaction
{
	public CalendarEvent calendarEvent;

	public override string GetDescriptionGroup()
	{
		return $"Discuss Events";
	}

	public override string GetDescription()
	{
		return GetParsedDialogue("Did you hear [topic.calendarEvent.name]?");
	}

	public override void Init()
	{
		base.Init();
		// Init must run after character is set, and only once, because Dictionary.Add throws on a
		// key that is already present.
		calendarEvent = character.GetEventKnown();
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
			var obj = new Archmage.ReactionAskEventKnow();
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
