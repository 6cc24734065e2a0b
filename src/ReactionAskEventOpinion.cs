/*
 * A reaction asking the listener's opinion of a calendar event. Init takes the event from the
 * reaction it answers when that one asked or told about knowing it, and falls back to an event the
 * speaker knows. It then registers two topics: the event itself, and a description line chosen by
 * the event's descriptionTemp value. GetDescription uses only the event's name.
 */
using Defiance;

namespace Archmage
{
public class ReactionAskEventOpinion : Reaction
{
	public CalendarEvent calendarEvent;
	public override string GetDescription()
	{
		return GetParsedDialogue($"Ask Opinion on [topic.calendarEvent.name]");
	}

	public override void Init()
	{
		base.Init();
		// Example: answering a ReactionTellEventKnow reuses its event, while answering any other
		// reaction, or none, calls character.GetEventKnown().
		calendarEvent = (reactionTo as ReactionAskEventKnow)?.calendarEvent ?? (reactionTo as ReactionTellEventKnow)?.calendarEvent ?? character.GetEventKnown();
		tagsTopic.Add("calendarEvent", payload => calendarEvent);
		// The lambda reads calendarEvent and runs the switch each time the description tag is
		// resolved, so the line is chosen at parse time, not once in Init. Any descriptionTemp
		// value without its own arm gets the generic default question.
		tagsTopic.Add("description", payload => calendarEvent.descriptionTemp switch
		{
			CalendarEventDescriptionTemp.GoblinAttack => utility.Choose(
				"Did your family hold up during the goblin attack?",
				"That goblin attack was crazy, wasn't it?",
				"I never thought goblins would attack us here..."),

			CalendarEventDescriptionTemp.FamousVisitor => utility.Choose(
				"Did you hear that the head of the Conclave is coming to town?",
				"Rumor has it that the King is visiting real soon.",
				"We've got a special guest coming into town soon. Thoughts?"),

			CalendarEventDescriptionTemp.Fire => utility.Choose(
				"Did you see the sky turn dark during the fire last night?",
				"Were you in town during the fire?",
				"Did you lose anything in the fire?"),

			CalendarEventDescriptionTemp.Infestation => utility.Choose(
				"Ugh, pests everywhere. How are you holding up?",
				"I'm not a fan of these pests.",
				"I've heard about the infestation, but haven't seen anything yet. Have you?"),

			CalendarEventDescriptionTemp.GrandFeast => utility.Choose(
				"Did you hear about the upcoming feast? I think it's the mayor's Birthday.",
				"Are you ready for the Grand Feast?",
				"I can't stop wondering what kinds of dishes they'll have at the upcoming feast. Thoughts?"),

			CalendarEventDescriptionTemp.FoodShortage => utility.Choose(
				"How are you holding up during the food shortage?",
				"You and your family okay? Do you have enough food right now?",
				"I'm nervous to eat what I've got. How are you doing right now?"),

			CalendarEventDescriptionTemp.MagicExperimentAmok => utility.Choose(
				"Did you hear about that magic experiment gone wrong?",
				"Did you hear that there's a Conclave member who messed up real bad?",
				"Someone screwed up a spell. What do you think?"),

			_ => utility.Choose("Did you hear the latest?")
		});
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
			var obj = new Archmage.ReactionAskEventOpinion();
			SetBaseReaction( obj );
			return obj;
		}
	}
	/// <summary>
	/// A reaction already in visitedObjects returns its id. Otherwise the row is saved first, and
	/// then the base fields and references are written. Extract later rebuilds a blank reaction
	/// with only duration, and FillReference restores the references.
	/// </summary>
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
